/// <summary>
/// Raised when a unit has finished a move.
/// </summary>
public class OnUnitHasMovedEvent : UnitEvent
{
}
