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
    /// works next to an open chest.
    /// </summary>
    public void Select(int slot)
    {
        UnitBe unit = Singleton<TurnbaseGameLogic>.Instance.ActionManager.UnitSelected;
        if (unit != null && ((AbilitySlot)slot != AbilitySlot.Chest || unit.NearChest != null))
            Events.Instance.Raise(new OnActionSelectedEvent() { Slot = (AbilitySlot)slot, SelectedUnit = unit });
    }
}
