/// <summary>
/// Raised when the match is set up and play can begin.
/// </summary>
public class OnInitializeGameEvent : GameEvent
{
}
