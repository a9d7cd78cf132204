/// <summary>
/// An ability slot chosen for the selected unit; crosses the network as the slot and the unit's UID.
/// </summary>
public class OnActionSelectedEvent : EventSynchronizer, ISynchronizableEvent {

    public AbilitySlot Slot;
    public UnitBe SelectedUnit;

    public OnActionSelectedEvent() {
        _code = EEventCode.OnActionSelected;
    }

    public OnActionSelectedEvent(ExitGames.Client.Photon.Hashtable hash) {
        _code = EEventCode.OnActionSelected;
        this.HashtableToParameters(hash);
    }

    public override void HashtableToParameters(ExitGames.Client.Photon.Hashtable hash) {
        base.HashtableToParameters(hash);
        Slot = (AbilitySlot) (int) hash["Slot"];
        SelectedUnit = Singleton<Game>.Instance.GetUnit((int) hash["UID"]);
    }

    public override ExitGames.Client.Photon.Hashtable ParametersToHashtable() {
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash["Slot"] = (int) Slot;
        hash["UID"] = SelectedUnit.UID;
        return hash;
    }
}
