/// <summary>
/// Asks the action panel to hide.
/// </summary>
public class OnActionPanelOffEvent : GameEvent
{
}
