/*
 * Plays whole matches through ArenaScene from two team JSON strings and checks the resulting state
 * through the shared singletons: spawning, deployment clicks, turn order, line of sight and area
 * shapes. Every test begins with TestWorld.Reset in the constructor, because xUnit builds a new
 * instance per test while game, logic and map live in static singletons. Most tests end by
 * asserting EngineHost.Exceptions is empty, so an exception recorded by the host fails a test even
 * when the state checks pass.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ArenaTests
{
    /// <summary>
    /// Blue lists four units (ids 0, 1, 4, 5) and items 0 and 1; Red lists five units and item 2;
    /// every unit uses specId 0. These counts drive the 4 and 5 member asserts and the spawn-prefix
    /// check.
    /// </summary>
    const string Blue = "{\"name\":\"Blue\",\"units\":[{\"id\":0,\"specId\":0},{\"id\":1,\"specId\":0},{\"id\":4,\"specId\":0},{\"id\":5,\"specId\":0}],\"items\":[0,1]}";
    const string Red = "{\"name\":\"Red\",\"units\":[{\"id\":2,\"specId\":0},{\"id\":6,\"specId\":0},{\"id\":7,\"specId\":0},{\"id\":8,\"specId\":0},{\"id\":3,\"specId\":0}],\"items\":[2]}";

    public ArenaTests()
    {
        // Without this reset, units, teams and turn state from an earlier test would leak into the
        // next.
        TestWorld.Reset();
    }

    static TurnbaseGameLogic Logic { get { return Singleton<TurnbaseGameLogic>.Instance; } }
    /// <summary>
    /// Tests compare its result with Assert.Same, so they check unit identity on a tile, not just
    /// that some unit is there.
    /// </summary>
    static UnitBe UnitAt(int x, int y) { return Singleton<Game>.Instance.GetUnit(new TilePosition(x, y)); }

    [Fact]
    public void StartMatch_SpawnsBothTeamsOnTheirSpawnTilesInDeploying()
    {
        ArenaScene.StartMatch(Blue, Red);

        MapCreator map = MonoSingleton<MapCreator>.Instance;
        Assert.Equal(4, Team.GetTeam(ETeam.Blue).Members.Count);
        Assert.Equal(5, Team.GetTeam(ETeam.Red).Members.Count);
        foreach (UnitBe unit in Team.GetTeam(ETeam.Red).Members)
        {
            Assert.Contains(unit.Position, map.RedSpawns);
            Assert.Equal(TileBe.EState.merc, MapCreator.TileMap[unit.Position.x, unit.Position.y].State);
        }
        // Blue's members fill BlueSpawns in list order: member i stands on spawn i, so four units
        // take the first four spawns.
        Assert.Equal(map.BlueSpawns.GetRange(0, 4), Team.GetTeam(ETeam.Blue).Members.ConvertAll(u => u.Position));
        // Every team's units, the bridge opener included, with distinct UIDs.
        Assert.Equal(10, Singleton<Game>.Instance.Units.Count);
        // The HashSet drops duplicates, so a count of 10 proves all ten UIDs differ.
        Assert.Equal(10, new HashSet<int>(Singleton<Game>.Instance.Units.ConvertAll(u => u.UID)).Count);
        Assert.Equal(12, UnitAt(0, 0).CurrentHP);
        Assert.Equal(new[] { 0, 1 }, Team.GetTeam(ETeam.Blue).Items.ConvertAll(i => i.ID));

        Assert.Equal(TurnbaseGameLogic.EGameState.Deploying, Logic.GameState);
        // Exactly two arena tiles must be in chest state and also carry an attached chest.
        Assert.Equal(2, Singleton<Game>.Instance.ArenaTiles.FindAll(t => t.State == TileBe.EState.chest && t.AttachedChest != null).Count);
        Assert.Same(MonoSingleton<MaterialManager>.Instance.GrayScale, MapCreator.TileMap[3, 3].GetComponent<SpriteRenderer>().sharedMaterial);
        Assert.Equal(2, ((Mechanism)UnitAt(2, 5)).RelatedObjects.Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Deploy_ClicksSwapAndMoveOwnUnits_EndTurnsStartRoundOne()
    {
        ArenaScene.StartMatch(Blue, Red);
        UnitBe knight = UnitAt(0, 0), archer = UnitAt(0, 1);

        // A click on one own unit and then on another own unit swaps their tiles.
        ArenaScene.Click(0, 0);
        ArenaScene.Click(0, 1);
        Assert.Same(archer, UnitAt(0, 0));
        Assert.Same(knight, UnitAt(0, 1));

        // (1,3) is Blue's free spawn tile; (0,0) is left free.
        ArenaScene.Click(0, 0);
        ArenaScene.Click(1, 3);
        Assert.Same(archer, UnitAt(1, 3));
        Assert.Equal(TileBe.EState.unoccupied, MapCreator.TileMap[0, 0].State);
        Assert.Equal(TileBe.EState.merc, MapCreator.TileMap[1, 3].State);

        // Blue ending deployment passes the turn to Red, still Deploying; Red ending it starts
        // Playing with Blue on turn number 1.
        ArenaScene.EndTurn();
        Assert.Equal(ETeam.Red, Logic.TeamTurn);
        Assert.Equal(TurnbaseGameLogic.EGameState.Deploying, Logic.GameState);

        ArenaScene.EndTurn();
        Assert.Equal(ETeam.Blue, Logic.TeamTurn);
        Assert.Equal(1, Logic.teamTurnNumber);
        Assert.Equal(TurnbaseGameLogic.EGameState.Playing, Logic.GameState);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Deploy_OnlyOwnUnitsAndOwnSpawnTilesCount()
    {
        ArenaScene.StartMatch(Blue, Red);
        UnitBe knight = UnitAt(0, 0);

        // An enemy unit on its own spawn can't be picked on Blue's turn.
        ArenaScene.Click(9, 0);
        // An enemy unit is ignored on Blue's turn, so nothing gets selected.
        Assert.Null(Logic.ActionManager.UnitSelected);

        // A tile off Blue's spawns cancels the pick and the unit stays.
        ArenaScene.Click(0, 0);
        Assert.Same(knight, Logic.ActionManager.UnitSelected);
        ArenaScene.Click(2, 0);
        Assert.Null(Logic.ActionManager.UnitSelected);
        Assert.Same(knight, UnitAt(0, 0));
        Assert.Equal(TileBe.EState.unoccupied, MapCreator.TileMap[2, 0].State);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LineOfSight_ObstaclesBlock_UnitsAndHolesDoNot_TargetKinds()
    {
        ArenaScene.StartMatch(Blue, Red);
        LineSightManager los = Singleton<LineSightManager>.Instance;

        // (2,1) is an obstacle, (4,2) and (5,2) holes, Blue's units stand on (0,1)..(0,3).
        Assert.False(MapCreator.TileMap[0, 1].IsInSight(new TilePosition(4, 1)));
        // The row-1 line between these tiles crosses the obstacle at (2,1), so it is blocked in
        // both directions.
        Assert.False(MapCreator.TileMap[4, 1].IsInSight(new TilePosition(0, 1)));
        Assert.True(MapCreator.TileMap[0, 0].IsInSight(new TilePosition(0, 3)));
        // The holes at (4,2) and (5,2) lie on this row yet leave sight open.
        Assert.True(MapCreator.TileMap[3, 2].IsInSight(new TilePosition(6, 2)));
        // A tile with an obstacle on it can still see its neighbour.
        Assert.True(MapCreator.TileMap[2, 1].IsInSight(new TilePosition(3, 1)));

        TilePosition knight = new TilePosition(0, 0);
        Assert.True(los.IsValidTarget(knight, new TilePosition(0, 1), ETarget.Ally));
        Assert.False(los.IsValidTarget(knight, new TilePosition(0, 1), ETarget.Enemy));
        Assert.True(los.IsValidTarget(knight, new TilePosition(9, 0), ETarget.Enemy));
        // The empty tile (3,0) passes EnemyOrEmptyTile but fails Any, so Any needs an occupant.
        Assert.True(los.IsValidTarget(knight, new TilePosition(3, 0), ETarget.EnemyOrEmptyTile));
        Assert.False(los.IsValidTarget(knight, new TilePosition(3, 0), ETarget.Any));
        // The row-1 line to (9,1) meets the obstacle at (2,1), so even an enemy fails.
        Assert.False(los.IsValidTarget(new TilePosition(0, 1), new TilePosition(9, 1), ETarget.Enemy));
    }

    [Fact]
    public void AreaShapes_CrossLineAndSingle_StayOnTheMap()
    {
        // No match is started; AOETiles works here against an empty 10 by 8 map.
        MapCreator.TileMap = new TileBe[10, 8];
        TilePosition center = new TilePosition(4, 4);

        Assert.Single(AOETiles.GetTiles(center, center, EAOEType.Single, Vector2.zero));
        // Size (1,1) around (4,4) gives the center plus its four orthogonal neighbours, leaving
        // out diagonals such as (5,5).
        HashSet<TilePosition> cross = AOETiles.GetTiles(new TilePosition(1, 4), center, EAOEType.Cross, new Vector2(1, 1));
        Assert.Equal(5, cross.Count);
        Assert.Contains(new TilePosition(4, 5), cross);
        Assert.DoesNotContain(new TilePosition(5, 5), cross);
        // At corner (0,0), two arms fall off the map, leaving 3 tiles.
        Assert.Equal(3, AOETiles.GetTiles(center, new TilePosition(0, 0), EAOEType.Cross, new Vector2(1, 1)).Count);

        // Onwards from the target, in the direction from the origin.
        Assert.Equal(new HashSet<TilePosition> { new TilePosition(4, 3), new TilePosition(4, 2) },
            AOETiles.GetTiles(center, new TilePosition(4, 3), EAOEType.Line, new Vector2(2, 0)));
        // From (8,4) to (9,4) the line runs east, and (10,4) is off the 10-wide map, so only the
        // target stays.
        Assert.Equal(new HashSet<TilePosition> { new TilePosition(9, 4) },
            AOETiles.GetTiles(new TilePosition(8, 4), new TilePosition(9, 4), EAOEType.Line, new Vector2(2, 0)));
    }
}
