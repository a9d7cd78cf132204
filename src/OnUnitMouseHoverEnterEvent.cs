/// <summary>
/// Raised when the mouse enters a unit's tile.
/// </summary>
public class OnUnitMouseHoverEnterEvent : UnitEvent
{
}
