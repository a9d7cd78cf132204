using UnityEngine;

/// <summary>
/// The match clock: game time since the match began (OnInitializeGameEvent).
/// </summary>
public static class TurnTimeText
{
    private static float s_MatchStart;

    public static void HandleOnInitializeGame(OnInitializeGameEvent e)
    {
        s_MatchStart = Time.time;
    }

    /// <summary>
    /// Minutes and seconds, as "m:ss".
    /// </summary>
    public static string MatchTime()
    {
        int seconds = (int)(Time.time - s_MatchStart);
        return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }
}
