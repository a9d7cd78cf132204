using UnityEngine;

/// <summary>
/// A tile of the map editor.
/// </summary>
public class EditorTile : TileBe
{
}
