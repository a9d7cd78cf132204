/// <summary>
/// Base of the synchronised events that carry an item slot; the slot crosses the network as ItemSlot.
/// </summary>
public class ItemSlotEvent : EventSynchronizer {

    public int ItemSlot;

    public override void HashtableToParameters(ExitGames.Client.Photon.Hashtable hash) {
        base.HashtableToParameters(hash);
        ItemSlot = (int) hash["ItemSlot"];
    }

    public override ExitGames.Client.Photon.Hashtable ParametersToHashtable() {
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash["ItemSlot"] = ItemSlot;
        return hash;
    }
}
