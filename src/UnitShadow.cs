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
        Position = position;
        IsDisplayed = true;
        Vector3 tile = position.transform.position;
        ShadowObject.transform.position = new Vector3(tile.x, tile.y, ShadowObject.transform.position.z);
        ShadowObject.SetActive(true);
    }

    public void Hide()
    {
        IsDisplayed = false;
        ShadowObject.SetActive(false);
    }
}
