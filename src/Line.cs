using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Line-shaped area of effect: range.x tiles (at least one) from the target onwards, in the main
/// direction going from the origin to the target.
/// </summary>
public class Line : AOEType
{
    public HashSet<TilePosition> GetTiles(TilePosition origin, TilePosition target, Vector2 range)
    {
        HashSet<TilePosition> tiles = new HashSet<TilePosition>();
        int dx = 0, dy = 0;
        if (Mathf.Abs(target.x - origin.x) >= Mathf.Abs(target.y - origin.y))
            dx = System.Math.Sign(target.x - origin.x);
        else
            dy = System.Math.Sign(target.y - origin.y);

        int length = Mathf.Max(1, (int)range.x);
        for (int i = 0; i < length; i++)
        {
            Cross.Add(tiles, target.x + dx * i, target.y + dy * i);
            // Without a direction (origin on the target) the line is the target alone.
            if (dx == 0 && dy == 0)
                break;
        }
        return tiles;
    }
}
