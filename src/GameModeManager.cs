/// <summary>
/// The chosen game mode.
/// </summary>
public static class GameModeManager
{
    public static bool LookingForGame;
}
