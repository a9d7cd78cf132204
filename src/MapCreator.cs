using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the arena's tile map.
/// </summary>
public class MapCreator : MonoSingleton<MapCreator>
{
    public enum EMap
    {
    }

    public static TileBe[,] TileMap;
    public static EMap MapID;

    public bool Initialized;
    public List<TilePosition> BlueSpawns = new List<TilePosition>();
    public List<TilePosition> RedSpawns = new List<TilePosition>();
    public List<Vector2> CameraLimits = new List<Vector2>();
    public Vector3 firstTileBottomLeft;

    public TileBe GetTileBe(int x, int y)
    {
        throw new System.NotImplementedException();
    }
}
