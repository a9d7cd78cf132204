/// <summary>
/// Raised when the match rules in GameConfiguration change.
/// </summary>
public class OnGameConfigurationChangeEvent : GameEvent
{
}
