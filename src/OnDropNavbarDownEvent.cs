/// <summary>
/// Asks the navigation bar to drop down.
/// </summary>
public class OnDropNavbarDownEvent : GameEvent
{
}
