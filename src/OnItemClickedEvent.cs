/// <summary>
/// A click on the team item in the given slot of the item bar.
/// </summary>
public class OnItemClickedEvent : ItemSlotEvent, ISynchronizableEvent {

    public OnItemClickedEvent() {
        _code = EEventCode.OnItemClick;
    }

    public OnItemClickedEvent(ExitGames.Client.Photon.Hashtable hash) {
        _code = EEventCode.OnItemClick;
        this.HashtableToParameters(hash);
    }
}
