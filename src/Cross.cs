using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cross-shaped area of effect: the target and the tiles in line with it, up to range.x along x
/// and range.y along y. A size of (0, 0) covers the target alone.
/// </summary>
public class Cross : AOEType
{
    public HashSet<TilePosition> GetTiles(TilePosition origin, TilePosition target, Vector2 range)
    {
        HashSet<TilePosition> tiles = new HashSet<TilePosition>();
        Add(tiles, target.x, target.y);
        for (int i = 1; i <= (int)range.x; i++)
        {
            Add(tiles, target.x + i, target.y);
            Add(tiles, target.x - i, target.y);
        }
        for (int i = 1; i <= (int)range.y; i++)
        {
            Add(tiles, target.x, target.y + i);
            Add(tiles, target.x, target.y - i);
        }
        return tiles;
    }

    /// <summary>
    /// Adds the position when it lies on the map.
    /// </summary>
    public static void Add(HashSet<TilePosition> tiles, int x, int y)
    {
        if (x >= 0 && y >= 0 && x < MapCreator.TileMap.GetLength(0) && y < MapCreator.TileMap.GetLength(1))
            tiles.Add(new TilePosition(x, y));
    }
}
