/// <summary>
/// Raised when a team's units stand on the arena.
/// </summary>
public class OnTeamArrivedOnArenaEvent : GameEvent
{
    public ETeam Team;
}
