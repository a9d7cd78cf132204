/// <summary>
/// Raised when the player leaves the matchmaking queue.
/// </summary>
public class OnQueueLeftEvent : GameEvent
{
}
