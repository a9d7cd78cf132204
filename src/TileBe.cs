using UnityEngine;

/// <summary>
/// One tile of the board.
/// </summary>
public class TileBe : MonoBehaviour
{
    public enum EState
    {
        unoccupied,
        merc,
        empty,
        chest,
        obstacle
    }

    [System.Flags]
    public enum ESpecialState
    {
        None = 0,
        Loot = 1 << 0
    }

    /// <summary>
    /// World spacing of the board: tile (x, y) stands at firstTileBottomLeft + (XOffset * (x + y), YOffset * (x - y)).
    /// </summary>
    public static float XOffset = 1f;
    public static float YOffset = 1f;

    public TilePosition Position;
    public EState State;
    public ESpecialState SpecialState;
    public Chest AttachedChest;
    public GameObject AttackMouseHoverFeedBack;
    public GameObject MoveMouseHoverFeedBack;

    /// <summary>
    /// True when no obstacle tile lies on the grid line between this tile and the target (the ends
    /// excluded). Units do not block sight.
    /// </summary>
    public bool IsInSight(TilePosition target)
    {
        int x = Position.x, y = Position.y;
        int dx = Mathf.Abs(target.x - x), dy = -Mathf.Abs(target.y - y);
        int sx = x < target.x ? 1 : -1, sy = y < target.y ? 1 : -1;
        int err = dx + dy;
        // Bresenham walk from this tile to the target.
        while (x != target.x || y != target.y)
        {
            int e2 = 2 * err;
            if (e2 >= dy) { err += dy; x += sx; }
            if (e2 <= dx) { err += dx; y += sy; }
            if ((x != target.x || y != target.y) && MapCreator.TileMap[x, y].State == EState.obstacle)
                return false;
        }
        return true;
    }
}
