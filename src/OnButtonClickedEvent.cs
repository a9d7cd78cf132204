/// <summary>
/// Raised when a UIButton is clicked.
/// </summary>
public class OnButtonClickedEvent : GameEvent
{
    public UIButton Button;
}
