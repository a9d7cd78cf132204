using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Line-shaped area of effect.
/// </summary>
public class Line : AOEType
{
    public HashSet<TilePosition> GetTiles(TilePosition origin, TilePosition target, Vector2 range)
    {
        throw new System.NotImplementedException();
    }
}
