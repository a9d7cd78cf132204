/// <summary>
/// Raised when the player has logged in to the back end.
/// </summary>
public class OnLoginSuccessEvent : GameEvent
{
}
