/// <summary>
/// A click on the team item in the given slot of the item bar.
/// </summary>
public class OnItemClickedEvent : EventSynchronizer, ISynchronizableEvent {

    public int ItemSlot;

    public OnItemClickedEvent() {
        _code = EEventCode.OnItemClick;
    }

    public OnItemClickedEvent(ExitGames.Client.Photon.Hashtable hash) {
        _code = EEventCode.OnItemClick;
        this.HashatableToParameters(hash);
    }

    public override void HashatableToParameters(ExitGames.Client.Photon.Hashtable hash) {
        base.HashatableToParameters(hash);
        ItemSlot = (int) hash["ItemSlot"];
    }

    public override ExitGames.Client.Photon.Hashtable ParametersToHashtable() {
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash["ItemSlot"] = ItemSlot;
        return hash;
    }
}
