/// <summary>
/// Raised when a team is created for the match.
/// </summary>
public class OnTeamInitEvent : GameEvent
{
    public ETeam Team;
}
