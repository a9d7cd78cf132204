/// <summary>
/// Raised when the map creator has placed every tile and object.
/// </summary>
public class OnMapFinishedEvent : GameEvent
{
}
