/// <summary>
/// Raised when a named trigger value changes.
/// </summary>
public class OnTriggerValueChangedEvent : GameEvent
{
    public string TriggerName;
}
