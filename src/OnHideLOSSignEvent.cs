/// <summary>
/// Asks the line-of-sight signs to hide.
/// </summary>
public class OnHideLOSSignEvent : GameEvent
{
}
