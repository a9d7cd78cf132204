/// <summary>
/// Raised after a scene has been loaded.
/// </summary>
public class OnSceneLoadedEvent : GameEvent
{
}
