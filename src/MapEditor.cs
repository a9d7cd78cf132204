using UnityEngine;

/// <summary>
/// Edits the map tile by tile.
/// </summary>
public class MapEditor : MonoSingleton<MapEditor>
{
    /// <summary>
    /// A click cycles the tile through the states of EState.
    /// </summary>
    public void Click(EditorTile tile)
    {
        int count = System.Enum.GetValues(typeof(TileBe.EState)).Length;
        tile.State = (TileBe.EState)(((int)tile.State + 1) % count);
    }
}
