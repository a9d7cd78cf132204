using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cross-shaped area of effect.
/// </summary>
public class Cross : AOEType
{
    public HashSet<TilePosition> GetTiles(TilePosition origin, TilePosition target, Vector2 range)
    {
        throw new System.NotImplementedException();
    }
}
