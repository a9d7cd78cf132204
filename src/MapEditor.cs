using UnityEngine;

/// <summary>
/// Edits the map tile by tile.
/// </summary>
public class MapEditor : MonoSingleton<MapEditor>
{
    public void Click(EditorTile tile)
    {
        throw new System.NotImplementedException();
    }
}
