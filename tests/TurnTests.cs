/*
 * Plays a hot-seat match through the end-turn button, board clicks and direct damage, checking
 * turn order, the round counter, effect countdown, the soul-shard victory and the button's
 * cooldown. Each test starts from a reset world and a new match. It records each turn-finished
 * event as "team number", or as "all", so assertions can compare exact sequences.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Turns and the end of a hot-seat match. Blue: champion (0,0), knight (0,1); Red: healer (9,0),
/// archer (9,1).
/// </summary>
public class TurnTests
{
    const string Blue = "{\"name\":\"Blue\",\"units\":[{\"id\":2,\"specId\":0},{\"id\":0,\"specId\":0}],\"items\":[]}";
    const string Red = "{\"name\":\"Red\",\"units\":[{\"id\":4,\"specId\":0},{\"id\":1,\"specId\":0}],\"items\":[]}";

    readonly List<string> _finished = new List<string>();

    public TurnTests()
    {
        TestWorld.Reset();
        ArenaScene.StartMatch(Blue, Red);
        Events.Instance.AddListener<OnTeamHasFinishedTurnEvent>(e => _finished.Add(e.TeamID + " " + e.turnNumber));
        Events.Instance.AddListener<AllUnitTurnFinishedEvent>(e => _finished.Add("all"));
    }

    static TurnbaseGameLogic Logic { get { return Singleton<TurnbaseGameLogic>.Instance; } }
    static UnitBe At(int x, int y) { return Singleton<Game>.Instance.GetUnit(new TilePosition(x, y)); }

    // The end-turn button once its cooldown is over.
    static void EndTurn()
    {
        // Unlock clears the cooldown so that back-to-back calls are each accepted. Without it, the
        // second of two quick calls is dropped, as the button test shows. Step then advances the
        // engine by one update.
        MonoSingleton<UIManager>.Instance.Unlock();
        MonoSingleton<UIManager>.Instance.EndTurn();
        EngineHost.Step();
    }

    // The champion's war cry on itself: +1 power through its next turn.
    static void WarCry()
    {
        ArenaScene.Click(0, 0);
        ArenaScene.Action(AbilitySlot.Unit2);
        ArenaScene.Click(0, 0);
        ArenaScene.Wait(1.5f);
    }

    [Fact]
    public void EndTurn_PassesTheTurn_UnitsActAgain_EffectsCountDown()
    {
        // Two ends close deployment (Blue 0, Red 1) and open round 1 on Blue's turn.
        EndTurn();
        EndTurn();
        UnitBe champion = At(0, 0);
        int power = champion.CurrentDamage;
        WarCry();
        Assert.True(champion.HasActed);
        Assert.Equal(power + 1, champion.CurrentDamage);
        _finished.Clear();

        EndTurn();
        Assert.Equal(ETeam.Red, Logic.TeamTurn);
        // Only Blue's end is reported here; the round change and "all" come with Red's end.
        Assert.Equal(new[] { "Blue 1" }, _finished);
        Assert.True(champion.CanAct());
        // After one turn end the power effect still has 2 MidTurns left, and the bonus holds
        // through Red's end below.
        Assert.Equal(2, champion.State.Effects.Find(e => e.Type == EEffectType.PowerMod).MidTurns);

        EndTurn();
        Assert.Equal(ETeam.Blue, Logic.TeamTurn);
        Assert.Equal(2, Logic.teamTurnNumber);
        Assert.Equal(power + 1, champion.CurrentDamage);

        // A new cry; the first one ends with this turn.
        WarCry();
        Assert.True(champion.HasActed);
        EndTurn();
        Assert.Single(champion.State.Effects.FindAll(e => e.Type == EEffectType.PowerMod));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Victory_SoulShardsKillsEndTheMatchOnce_ClicksFrozen()
    {
        EndTurn();
        EndTurn();
        UnitBe champion = At(0, 0);
        List<ETeam> winners = new List<ETeam>();
        Events.Instance.AddListener<OnGameFinishedEvent>(e => winners.Add(e.winningTeam));
        // Two souls win the match, so the second Red death below decides it.
        Assert.Equal(2, Singleton<GameConfiguration>.Instance.SoulShards);

        // Damage of 99 kills the healer with the champion as the source, and one soul is not yet a
        // win.
        At(9, 0).TakeDamage(99, champion, UnitBe.EAttackModifiers.None);
        Assert.Empty(winners);
        Assert.True(Singleton<Game>.Instance.Playing);

        At(9, 1).TakeDamage(99, champion, UnitBe.EAttackModifiers.None);
        Assert.Equal(new[] { ETeam.Blue }, winners);
        Assert.Equal(2, Singleton<EndGameManager>.Instance.Souls[(int)ETeam.Blue]);
        Assert.False(Singleton<Game>.Instance.Playing);
        // Ending the match freezes board clicks, so the click below selects nothing.
        Assert.True(MonoSingleton<cursor>.Instance.FreezeGameClicks);

        // The board takes no more clicks, and a later soul ends nothing again.
        ArenaScene.Click(0, 0);
        Assert.Null(Logic.ActionManager.UnitSelected);
        Singleton<EndGameManager>.Instance.AddSouls(ETeam.Blue, 1);
        Assert.Single(winners);
        // A death after the end gives no soul.
        champion.TakeDamage(99, null, UnitBe.EAttackModifiers.None);
        Assert.Equal(0, Singleton<EndGameManager>.Instance.Souls[(int)ETeam.Red]);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void Deployment_StaysAtRoundZeroUntilRedEnds_RoundCountsOnRedsEnd()
    {
        // Going back during deployment cannot leave it.
        ArenaScene.Click(0, 0);
        ArenaScene.RightClick();
        Assert.Equal(TurnbaseGameLogic.EGameState.Deploying, Logic.GameState);

        EndTurn();
        // Blue's end leaves the counter at 0; the round advances only on Red's end.
        Assert.Equal(0, Logic.teamTurnNumber);
        EndTurn();
        EndTurn();
        EndTurn();

        // Each Red end raises the round and reports the new value before "all", while Blue reports
        // the current one. Over four ends this gives 0, 1, then 1, 2.
        Assert.Equal(new[] { "Blue 0", "Red 1", "all", "Blue 1", "Red 2", "all" }, _finished);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EndTurnButton_CooldownLetsOneCallThrough_RefusedWhileTheChestPanelIsOpen()
    {
        int calls = 0;
        Events.Instance.AddListener<OnEndTurnCallEvent>(e => calls++);
        UIManager ui = MonoSingleton<UIManager>.Instance;

        // These are two direct calls with no Unlock between them. The cooldown lets only the first
        // raise OnEndTurnCallEvent and leaves the button locked.
        ui.EndTurn();
        ui.EndTurn();
        Assert.Equal(1, calls);
        Assert.True(ui.Locked);
        Assert.Equal(ETeam.Red, Logic.TeamTurn);

        EndTurn();
        Events.Instance.Raise(new OnChestOpenEvent(ETeam.Blue, MapCreator.TileMap[4, 0].AttachedChest));
        Assert.True(ChestPanel.Opened);
        // With the panel open the call is still raised, taking calls to 3, but the turn stays with
        // Blue and no turn-finished event is added.
        EndTurn();
        Assert.Equal(3, calls);
        Assert.Equal(ETeam.Blue, Logic.TeamTurn);
        Assert.Equal(new[] { "Blue 0", "Red 1", "all" }, _finished);

        Object.FindObjectOfType<ChestPanel>().Close();
        EndTurn();
        Assert.Equal(ETeam.Red, Logic.TeamTurn);
        Assert.Empty(EngineHost.Exceptions);
    }
}
