/*
 * Plays matches through ArenaScene to check map mechanisms: a bridge opener that, when hit,
 * toggles the bridge tiles not under a unit and sends the camera to each, lava that hurts a unit
 * stopping on it and then once per own team turn, and a rune tile that adds power while occupied.
 * EndTurns here waits two seconds once all its turns have ended.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MechanismTests
{
    // Blue: knight (0,0), archer (0,1), healer (0,2), mage (0,3), fairy (1,3); Red: lancer (8,3).
    const string Blue = "{\"name\":\"Blue\",\"units\":[{\"id\":0,\"specId\":0},{\"id\":1,\"specId\":0},{\"id\":4,\"specId\":0},{\"id\":5,\"specId\":0},{\"id\":3,\"specId\":0}],\"items\":[]}";
    const string Red = "{\"name\":\"Red\",\"units\":[{\"id\":2,\"specId\":0},{\"id\":6,\"specId\":0},{\"id\":7,\"specId\":0},{\"id\":8,\"specId\":0}],\"items\":[]}";

    public MechanismTests()
    {
        TestWorld.Reset();
    }

    static UnitBe UnitAt(int x, int y) { return Singleton<Game>.Instance.GetUnit(new TilePosition(x, y)); }
    static TileBe Tile(int x, int y) { return MapCreator.TileMap[x, y]; }

    static void EndTurns(int count)
    {
        for (int i = 0; i < count; i++)
        {
            MonoSingleton<UIManager>.Instance.Unlock();
            ArenaScene.EndTurn();
        }
        ArenaScene.Wait(2f);
    }

    static void Move(int x, int y, int toX, int toY)
    {
        ArenaScene.Click(x, y);
        ArenaScene.Click(toX, toY);
        ArenaScene.Click(toX, toY);
        ArenaScene.Wait(2f);
    }

    // The mage at (0,3) casts its fireball on the bridge opener at (2,5).
    static void MageHitsOpener()
    {
        ArenaScene.Click(0, 3);
        ArenaScene.Action(AbilitySlot.Unit1);
        ArenaScene.Click(2, 5);
    }

    [Fact]
    public void HittingTheBridgeOpenerTogglesEveryBridge_CameraVisitsEach_NeverUnderAUnit()
    {
        ArenaScene.StartMatch(Blue, Red);
        EndTurns(2);
        UnitBe opener = UnitAt(2, 5);
        Assert.Equal(TileBe.EState.empty, Tile(4, 3).State);

        MageHitsOpener();
        List<Vector3> seen = new List<Vector3>();
        // Frames are stepped one at a time and the camera recorded after each, so the visit to
        // each bridge is caught even though the camera moves on.
        for (int i = 0; i < 300; i++)
        {
            EngineHost.Step();
            seen.Add(Camera.main.transform.position);
        }
        Assert.Equal(TileBe.EState.unoccupied, Tile(4, 3).State);
        Assert.Equal(TileBe.EState.unoccupied, Tile(5, 3).State);
        // The hit toggles the bridges without hurting the opener.
        Assert.Equal(opener.MaxHP, opener.CurrentHP);
        foreach (TileBe bridge in new[] { Tile(4, 3), Tile(5, 3) })
            Assert.Contains(seen, p => Mathf.Abs(p.x - bridge.transform.position.x) < 0.01f && Mathf.Abs(p.y - bridge.transform.position.y) < 0.01f);

        // The fairy crosses onto the bridge; the next hit closes only the free bridge tile.
        Move(1, 3, 4, 3);
        EndTurns(2);
        MageHitsOpener();
        ArenaScene.Wait(5f);
        // The fairy's tile (4,3) keeps its merc state and is not closed, while the free (5,3) goes
        // back to empty.
        Assert.Equal(TileBe.EState.merc, Tile(4, 3).State);
        Assert.Equal(TileBe.EState.empty, Tile(5, 3).State);
        Assert.NotNull(UnitAt(4, 3));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LavaHurtsAUnitThatStopsOnItAndAgainOnlyOnItsTeamsTurns()
    {
        ArenaScene.StartMatch(Blue, Red);
        EndTurns(2);
        // Out of deployment the arena has its colours back.
        Assert.NotSame(MonoSingleton<MaterialManager>.Instance.GrayScale, Tile(3, 3).GetComponent<SpriteRenderer>().sharedMaterial);
        UnitBe fairy = UnitAt(1, 3);
        Move(1, 3, 3, 5);
        EndTurns(2);
        Assert.Equal(fairy.MaxHP, fairy.CurrentHP);

        Move(3, 5, 5, 6);
        // Stopping on the lava at (5,6) costs 1 HP at once; Blue's turn ending leaves it at MaxHP
        // − 1, and after Red's turn, as Blue's begins, it is MaxHP − 2.
        Assert.Equal(fairy.MaxHP - 1, fairy.CurrentHP);
        EndTurns(1);
        Assert.Equal(fairy.MaxHP - 1, fairy.CurrentHP);
        EndTurns(1);
        Assert.Equal(fairy.MaxHP - 2, fairy.CurrentHP);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RuneGivesOnePowerWhileAUnitStandsOnIt()
    {
        ArenaScene.StartMatch(Blue, Red);
        // Three team turns after the start it is Red's turn, so the Red lancer can move.
        EndTurns(3);
        UnitBe lancer = UnitAt(8, 3);
        int power = lancer.CurrentDamage;

        Move(8, 3, 8, 5);
        // On the rune at (8,5) the lancer gains 1 damage through the effect with ID 11, and both
        // go once it steps off.
        Assert.Equal(power + 1, lancer.CurrentDamage);
        Assert.Contains(lancer.State.Effects, e => e.ID == 11);

        EndTurns(2);
        Move(8, 5, 7, 5);
        Assert.Equal(power, lancer.CurrentDamage);
        Assert.DoesNotContain(lancer.State.Effects, e => e.ID == 11);
        Assert.Empty(EngineHost.Exceptions);
    }
}
