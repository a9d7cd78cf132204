/// <summary>
/// The chest panel's choice of the item in the given slot.
/// </summary>
public class OnItemPickedEvent : ItemSlotEvent, ISynchronizableEvent {

    public OnItemPickedEvent() {
        _code = EEventCode.OnItemPicked;
    }

    public OnItemPickedEvent(ExitGames.Client.Photon.Hashtable hash) {
        _code = EEventCode.OnItemPicked;
        this.HashtableToParameters(hash);
    }
}
