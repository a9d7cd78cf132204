using UnityEngine;

/// <summary>
/// Line-of-sight checks between tiles.
/// </summary>
public class LineSightManager : Singleton<LineSightManager>
{
    public void FadeOutOfSight(TilePosition position, ETarget targetType)
    {
        throw new System.NotImplementedException();
    }

    public bool IsValidTarget(TilePosition origin, TilePosition target, ETarget targetType)
    {
        throw new System.NotImplementedException();
    }
}
