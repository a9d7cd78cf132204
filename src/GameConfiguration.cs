using UnityEngine;

/// <summary>
/// The match rules chosen in the parameters panel.
/// </summary>
public class GameConfiguration : Singleton<GameConfiguration>
{
    public int MaxMercenaries = Constants.MAX_TEAM_SIZE;
    public int SameMercenaries = Constants.MAX_REPEATED_MERCENARIES;
    public int SoulShards = 2;
    public bool TurnTimer = false;
    public float TurnTime = 120f;
}
