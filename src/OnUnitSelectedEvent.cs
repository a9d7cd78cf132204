/// <summary>
/// Raised when a unit is selected.
/// </summary>
public class OnUnitSelectedEvent : UnitEvent
{
}
