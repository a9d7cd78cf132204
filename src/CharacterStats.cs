using UnityEngine;

/// <summary>
/// A character's base stats and classes.
/// </summary>
[System.Serializable]
public class CharacterStats
{
    [System.Flags]
    public enum Class
    {
        NONE = 0,
        TANK = 1 << 0,
        DAMAGE = 1 << 1,
        SUPPORT = 1 << 2,
        CONTROL = 1 << 3
    }

    /// <summary>
    /// One colour per Class value, in Enum.GetValues order.
    /// </summary>
    public static Color[] CHARACTER_CLASS_COLORS = new Color[]
    {
        new Color(0.5f, 0.5f, 0.5f, 1f),
        new Color(0.3f, 0.5f, 0.9f, 1f),
        new Color(0.9f, 0.3f, 0.2f, 1f),
        new Color(0.3f, 0.8f, 0.3f, 1f),
        new Color(0.7f, 0.4f, 0.9f, 1f)
    };

    public Class classFlags;
    public int power;
    public int life;
    public int speed;
    public int resistance;
}
