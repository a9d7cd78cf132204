/// <summary>
/// Raised when the turn-based game state changes, with the new and previous states.
/// </summary>
public class OnGameStateChangedEvent : GameEvent
{
    public TurnbaseGameLogic.EGameState State;
    public TurnbaseGameLogic.EGameState LastState;
}
