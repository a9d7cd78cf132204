/*
 * Area-of-effect shapes, and a contract mapping an origin, a target and a range to the tiles they
 * cover.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum EAOEType
{
    Single,
    Cross,
    Line
}

public interface AOEType
{
    HashSet<TilePosition> GetTiles(TilePosition origin, TilePosition target,
        Vector2 range);
}
