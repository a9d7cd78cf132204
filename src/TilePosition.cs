using System;
using UnityEngine;

/// <summary>
/// A tile's coordinates on the board. Compared by value.
/// </summary>
[Serializable]
public class TilePosition
{
    public static float LayerNumber = 1f;

    public int x;
    public int y;

    public TilePosition(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// The transform of the tile at this position.
    /// </summary>
    public Transform transform
    {
        get { return Singleton<Game>.Instance.GetTile(this).transform; }
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as TilePosition);
    }

    public bool Equals(TilePosition other)
    {
        return !ReferenceEquals(other, null) && other.x == x && other.y == y;
    }

    public bool Equals(int x, int y)
    {
        return this.x == x && this.y == y;
    }

    public override int GetHashCode()
    {
        return (x * 397) ^ y;
    }

    /// <summary>
    /// Manhattan distance.
    /// </summary>
    public int Distance(TilePosition other)
    {
        return Distance(this, other);
    }

    /// <summary>
    /// Manhattan distance.
    /// </summary>
    public static int Distance(TilePosition a, TilePosition b)
    {
        return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y);
    }

    /// <summary>
    /// The main axis towards the target: +x is Up, +y is Right (as the board is drawn).
    /// </summary>
    public UnitBe.EDirection GetDirection(TilePosition target)
    {
        int dx = target.x - x;
        int dy = target.y - y;
        if (Math.Abs(dx) >= Math.Abs(dy))
            return dx > 0 ? UnitBe.EDirection.Up : UnitBe.EDirection.Down;
        return dy > 0 ? UnitBe.EDirection.Right : UnitBe.EDirection.Left;
    }

    /// <summary>
    /// Tiles lower on screen (small x, large y) draw in front.
    /// </summary>
    public static int GetSortingLayer(TilePosition position)
    {
        return position.y - position.x;
    }
}
