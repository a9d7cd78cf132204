/// <summary>
/// Raised when the mouse leaves a unit's tile.
/// </summary>
public class OnUnitMouseHoverExitEvent : UnitEvent
{
}
