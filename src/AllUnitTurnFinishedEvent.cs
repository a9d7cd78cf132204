/// <summary>
/// Raised at the end of a team turn, with the unit that was selected.
/// </summary>
public class AllUnitTurnFinishedEvent : UnitEvent
{
}
