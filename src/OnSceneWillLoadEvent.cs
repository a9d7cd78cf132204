/// <summary>
/// Raised just before a scene is loaded.
/// </summary>
public class OnSceneWillLoadEvent : GameEvent
{
}
