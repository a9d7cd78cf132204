/// <summary>
/// Raised when the map creator starts building a map.
/// </summary>
public class OnMapCreatorInitEvent : GameEvent
{
}
