using UnityEngine;

/// <summary>
/// The selected unit's ability buttons; shown when a unit is selected, hidden when the panel is
/// asked off.
/// </summary>
public class ActionPanel : MonoBehaviour
{
    void Awake()
    {
        Events.Instance.AddListener<OnUnitSelectedEvent>(HandleOnUnitSelected);
        Events.Instance.AddListener<OnActionPanelOffEvent>(HandleOnActionPanelOff);
    }

    void OnDestroy()
    {
        Events.Instance.RemoveListener<OnUnitSelectedEvent>(HandleOnUnitSelected);
        Events.Instance.RemoveListener<OnActionPanelOffEvent>(HandleOnActionPanelOff);
    }

    void HandleOnUnitSelected(OnUnitSelectedEvent e)
    {
        gameObject.SetActive(true);
    }

    void HandleOnActionPanelOff(OnActionPanelOffEvent e)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A button's click: slot is an AbilitySlot (Unit1, Unit2 or Chest); the chest button only
    /// works next to an open chest. A press of the ability being aimed keeps its step and radius,
    /// since ActionManager would count it as the spell's next step.
    /// </summary>
    public void Select(int slot)
    {
        ActionManager am = Singleton<TurnbaseGameLogic>.Instance.ActionManager;
        UnitBe unit = am.UnitSelected;
        if (am.Action == ActionManager.EAction.UnitAction && am.LastSlot == (AbilitySlot)slot)
            return;
        if (unit != null && ((AbilitySlot)slot != AbilitySlot.Chest || unit.NearChest != null))
            Events.Instance.Raise(new OnActionSelectedEvent() { Slot = (AbilitySlot)slot, SelectedUnit = unit });
    }
}
