/// <summary>
/// The chest panel's choice of the item in the given slot.
/// </summary>
public class OnItemPickedEvent : EventSynchronizer, ISynchronizableEvent {

    public int ItemSlot;

    public OnItemPickedEvent() {
        _code = EEventCode.OnItemPicked;
    }

    public OnItemPickedEvent(ExitGames.Client.Photon.Hashtable hash) {
        _code = EEventCode.OnItemPicked;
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
