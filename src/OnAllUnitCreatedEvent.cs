/// <summary>
/// Raised once every team's units are spawned on the arena.
/// </summary>
public class OnAllUnitCreatedEvent : GameEvent
{
}
