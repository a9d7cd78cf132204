/// <summary>
/// Raised when a round ends, after the last team's turn.
/// </summary>
public class AllUnitTurnFinishedEvent : UnitEvent
{
}
