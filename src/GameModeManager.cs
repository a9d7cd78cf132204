/// <summary>
/// The chosen game mode.
/// </summary>
public static class GameModeManager
{
    /// <summary>
    /// True while the player waits in the online queue: the camp then sets up no local match
    /// until the queue is left (OnQueueLeftEvent).
    /// </summary>
    public static bool LookingForGame;
}
