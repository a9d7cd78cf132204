/// <summary>
/// A right click (back) of the player in turn; it carries no parameters.
/// </summary>
public class OnRightClickEvent : EventSynchronizer, ISynchronizableEvent {

    public OnRightClickEvent() {
        _code = EEventCode.OnRightClick;
    }

    public OnRightClickEvent(ExitGames.Client.Photon.Hashtable hash) {
        _code = EEventCode.OnRightClick;
        this.HashtableToParameters(hash);
    }
}
