/// <summary>
/// Names of the scenes that LoadingScreenManager loads.
/// </summary>
public static class Scenes
{
    public const string MAIN_MENU = "MainMenu";
    public const string TOWN = "Town";
    public const string CAMP = "Camp";
    public const string HOTSEAT = "HotSeat";
}
