using UnityEngine;

/// <summary>
/// Game-wide rule values.
/// </summary>
public static class Constants
{
    /// <summary>
    /// At or below this HP a unit counts as wounded (the champion enrages).
    /// </summary>
    public const int WOUNDED_HP = 3;

    public const int BAG_SLOTS = 6;

    public const int PLAYER_COUNT = 2;

    /// <summary>
    /// Indexed by player number, which is also the team id: Blue, then Red.
    /// </summary>
    public static Color[] PLAYER_COLORS = new Color[] { new Color(0.2f, 0.4f, 1f, 1f), new Color(1f, 0.25f, 0.2f, 1f) };

    // Reference maxima the character panel's stat bars are filled against.
    public const float MAX_POWER_REFERENCE = 5f;
    public const float MAX_LIFE_REFERENCE = 12f;
    public const float MAX_SPEED_REFERENCE = 5f;

    public const int MAX_TEAM_SIZE = 5;
    public const int MAX_REPEATED_MERCENARIES = 2;
}
