/*
 * Drives the arena camera and cursor with simulated mouse, scroll and touch input, then reads the
 * main camera's position or orthographic size. The constructor resets the world and starts a match
 * between two one-unit teams, so each test begins from a new arena. The helpers below set the
 * pointer, press or release a button and advance the engine one frame per Step. ArenaScene.Wait
 * lets timed moves and zooms settle before a value is read, and every test ends by checking that
 * the engine host recorded no exceptions.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CameraTests
{
    /// <summary>
    /// Team settings as JSON with a name, one unit and no items; Red's unit has a different id from
    /// Blue's.
    /// </summary>
    const string Blue = "{\"name\":\"Blue\",\"units\":[{\"id\":0,\"specId\":0}],\"items\":[]}";
    const string Red = "{\"name\":\"Red\",\"units\":[{\"id\":2,\"specId\":0}],\"items\":[]}";

    public CameraTests()
    {
        // The reset comes first so the match is built on a world left by no earlier test.
        TestWorld.Reset();
        ArenaScene.StartMatch(Blue, Red);
    }

    /// <summary>
    /// Both accessors are read again at each use, so every assertion sees the current frame's
    /// state.
    /// </summary>
    static CameraController Controller { get { return MonoSingleton<CameraController>.Instance; } }
    static Vector3 Cam { get { return Camera.main.transform.position; } }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares the full vector distance against 0.001 world units and prints both vectors on
        // failure.
        Assert.True((expected - actual).magnitude < 0.001f, "expected " + expected + ", was " + actual);
    }

    // A press, a move of dx screen pixels while held, a release.
    static void Drag(float dx)
    {
        // The three steps give the controller one frame each to see the press, the held move and
        // the release.
        EngineHost.SetMousePosition(new Vector3(-500, -500));
        EngineHost.PressMouse(0);
        EngineHost.Step();
        EngineHost.SetMousePosition(new Vector3(-500 + dx, -500));
        EngineHost.Step();
        EngineHost.ReleaseMouse(0);
        EngineHost.Step();
    }

    /// <summary>
    /// One frame down, one frame up; the button defaults to 0.
    /// </summary>
    static void Press(Vector3 at, int button = 0)
    {
        EngineHost.SetMousePosition(at);
        EngineHost.PressMouse(button);
        EngineHost.Step();
        EngineHost.ReleaseMouse(button);
        EngineHost.Step();
    }

    [Fact]
    public void CameraMovesToATile_DragPans_ShakeReturns()
    {
        // Only x and y should change, so the target keeps the camera's starting z.
        float z = Cam.z;
        Controller.Move(new TilePosition(4, 3));
        ArenaScene.Wait(1.2f);
        Vector3 tile = MapCreator.TileMap[4, 3].transform.position;
        Near(new Vector3(tile.x, tile.y, z), Cam);

        // Content follows the pointer: dragging right moves the camera left.
        Drag(192f);
        ArenaScene.Wait(1f);
        // A 192-pixel drag moves the camera more than 0.4 units left of the tile but keeps it
        // above 0, the left limit used in the next test.
        Assert.True(Cam.x < tile.x - 0.4f && Cam.x > 0f);
        Assert.Equal(tile.y, Cam.y, 3);

        Vector3 before = Cam;
        bool moved = false;
        // With attack power 2 the per-axis bound is 0.15 × 2 = 0.3, so the diagonal offset stays
        // under 0.3 × √2, which 1.415 rounds up.
        Camera.main.GetComponent<ShakeEffect>().Shake(2);
        for (int i = 0; i < 20; i++)
        {
            EngineHost.Step();
            moved |= Cam != before;
            // Each offset stays within magnitude (0.15) times the attack power on each axis.
            Assert.InRange((Cam - before).magnitude, 0f, 0.3f * 1.415f);
        }
        Assert.True(moved);
        // After 20 frames the shake has ended and the camera is back where it started.
        Near(before, Cam);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MovesClampToTheMapLimits_DragPastALimitIsPulledBack()
    {
        // Limits: x from 0 to 16, y from -7 to 9 (the outer tiles).
        Controller.Move(new Vector3(-20f, 30f, 0f), 0.5f);
        ArenaScene.Wait(1f);
        Near(new Vector3(0f, 9f, Cam.z), Cam);
        Controller.Move(new Vector3(40f, -40f, 0f), 0.5f);
        ArenaScene.Wait(1f);
        Near(new Vector3(16f, -7f, Cam.z), Cam);

        Controller.Move(new TilePosition(0, 0), 0f);
        ArenaScene.Wait(0.1f);
        // A 384-pixel drag pushes the camera more than half a unit past the left limit while it is
        // held.
        Drag(384f);
        Assert.True(Cam.x < -0.5f);
        // Released, it springs back inside the limits.
        ArenaScene.Wait(2f);
        Assert.InRange(Cam.x, 0f, 1f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WheelAndPinchZoomStayWithinOneStepOfTheBaseSize()
    {
        // One step is base / ZoomDivider / Depth: 5 / 6 / 1.
        float step = 5f / 6f;
        for (int i = 0; i < 5; i++)
        {
            EngineHost.Scroll(new Vector2(0, 1));
            ArenaScene.Wait(0.5f);
        }
        // Five scroll steps still end only one step below the base: 5 − 5/6 ≈ 4.167.
        Assert.Equal(5f - step, Camera.main.orthographicSize, 3);

        // Closing fingers zoom out.
        EngineHost.SetTouches(new Touch { position = new Vector2(0, 0), deltaPosition = Vector2.zero },
            new Touch { position = new Vector2(100, 0), deltaPosition = new Vector2(-40, 0) });
        ArenaScene.Wait(1f);
        EngineHost.SetTouches();
        ArenaScene.Wait(1f);
        // The second finger moves 40 pixels toward the first, and the size ends one step above the
        // base: 5 + 5/6 ≈ 5.833.
        Assert.Equal(5f + step, Camera.main.orthographicSize, 3);

        // A zoom asked while a reset runs takes its place, and both end: an instant zoom then stays.
        Controller.ResetZoom();
        EngineHost.Scroll(new Vector2(0, 1));
        ArenaScene.Wait(2f);
        float zoomed = Camera.main.orthographicSize;
        Controller.InstantZoomIn(0.5f);
        ArenaScene.Wait(1f);
        // An instant zoom by 0.5 takes off half a step, 5/12 ≈ 0.417, from the size the scroll
        // left.
        Assert.Equal(zoomed - step / 2f, Camera.main.orthographicSize, 3);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CursorClicks_UnitOverTile_RadiusTileIsItsTile_EmptyAndRightClickGoBack_FrozenIgnored()
    {
        MonoSingleton<UIManager>.Instance.Unlock();
        ArenaScene.EndTurn();
        MonoSingleton<UIManager>.Instance.Unlock();
        ArenaScene.EndTurn();
        ArenaScene.Wait(2f);
        ActionManager actions = Singleton<TurnbaseGameLogic>.Instance.ActionManager;
        List<object> clicks = new List<object>();
        // Unit clicks and tile clicks go into one list, so each check covers both the order and
        // the kind of event.
        Events.Instance.AddListener<OnUnitClickedEvent>(e => clicks.Add(e.unit));
        Events.Instance.AddListener<OnTileClickedEvent>(e => clicks.Add(e.tile));

        // The bridge opener's collider lies over its tile; either one hit gives the unit.
        UnitBe opener = Singleton<Game>.Instance.GetUnit(new TilePosition(2, 5));
        ArenaScene.Click(2, 5);
        MapCreator.TileMap[2, 5].GetComponent<BoxCollider2D>().enabled = false;
        // The first click hits the tile's collider, the second hits only the unit's, and both
        // report the opener.
        ArenaScene.Click(2, 5);
        Assert.Equal(new object[] { opener, opener }, clicks);

        // Where only the knight's move radius is hit, the click goes to the radius tile's tile.
        ArenaScene.Click(0, 0);
        Assert.NotNull(actions.UnitSelected);
        // With the tile collider off, the zero-length raycast finds only a RadiusTile at that
        // point.
        MapCreator.TileMap[1, 0].GetComponent<BoxCollider2D>().enabled = false;
        Assert.NotNull(Physics2D.Raycast(MapCreator.TileMap[1, 0].transform.position, Vector2.zero).collider.GetComponent<RadiusTile>());
        clicks.Clear();
        ArenaScene.Click(1, 0);
        Assert.Equal(new object[] { MapCreator.TileMap[1, 0] }, clicks);

        // A press on a point with nothing under it clears the selection.
        Press(new Vector3(-50f, -50f));
        Assert.Null(actions.UnitSelected);

        ArenaScene.Click(0, 0);
        ArenaScene.RightClick();
        Assert.Null(actions.UnitSelected);

        clicks.Clear();
        // While FreezeGameClicks is set, a click raises neither event.
        MonoSingleton<cursor>.Instance.FreezeGameClicks = true;
        ArenaScene.Click(0, 0);
        Assert.Empty(clicks);
        Assert.Empty(EngineHost.Exceptions);
    }
}
