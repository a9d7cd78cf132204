using UnityEngine;

/// <summary>
/// The ghost of a unit shown on the tile it is about to move to.
/// </summary>
public class UnitShadow
{
    public bool IsDisplayed;
    public TilePosition Position;
    public GameObject ShadowObject;

    public void Move(TilePosition position)
    {
        throw new System.NotImplementedException();
    }
}
