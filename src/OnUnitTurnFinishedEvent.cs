/// <summary>
/// Raised when the selected unit has nothing left to do.
/// </summary>
public class OnUnitTurnFinishedEvent : GameEvent
{
}
