/// <summary>
/// Raised when a team ends its turn.
/// </summary>
public class OnTeamHasFinishedTurnEvent : GameEvent
{
    public ETeam TeamID;
    public int turnNumber;
}
