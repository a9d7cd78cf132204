/// <summary>
/// Raised when the deployment phase starts.
/// </summary>
public class OnDeployPhaseStartEvent : GameEvent
{
}
