using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class CampTests
{
    CampScene S;

    public CampTests()
    {
        TestWorld.Reset();
        CampScene.Register();
        SceneManager.LoadScene(Scenes.CAMP);
        S = CampScene.Current;
        EngineHost.Step();
    }

    static PointerEventData Pointer(int clicks = 1)
    {
        return new PointerEventData(null) { clickCount = clicks };
    }

    CharacterPortrait Portrait(EUnit unit)
    {
        return S.UnitList.GetComponentsInChildren<CharacterPortrait>().First(p => p.Infos != null && p.Infos.id == (int)unit);
    }

    void DoubleClick(params EUnit[] units)
    {
        foreach (EUnit u in units)
            Portrait(u).OnPointerClick(Pointer(2));
    }

    // As the event system does: begin on the pressed object, the pointer moves, end on the same object.
    void Drag<T>(T from, Vector3 to) where T : IBeginDragHandler, IEndDragHandler
    {
        from.OnBeginDrag(Pointer());
        EngineHost.SetMousePosition(to);
        EngineHost.Step();
        from.OnEndDrag(Pointer());
        EngineHost.Step();
    }

    Slot SlotOf(int i)
    {
        return S.UnitSlots[i].Slot.GetComponent<Slot>();
    }

    List<EUnit> Units()
    {
        return MonoSingleton<CharacterManager>.Instance.Units.Select(c => (EUnit)c.id).ToList();
    }

    [Fact]
    public void BuildATeamWithinTheTypeAndSizeLimits()
    {
        // Team size 5 -> 1 -> 2 -> 3 (same mercenaries capped to 1, then back to 2): the last
        // two slots hide.
        for (int i = 0; i < 3; i++)
            S.Rules.MercsButton();
        S.Rules.SameMercsButton();
        Assert.False(S.UnitSlots[3].gameObject.activeSelf);
        DoubleClick(EUnit.Knight, EUnit.Knight);
        // At the same-mercenary limit the portrait greys and ignores clicks and drags.
        CharacterPortrait knight = Portrait(EUnit.Knight);
        Assert.True(knight.Locked);
        Assert.Same(S.GrayScale, knight.Portrait.material);
        DoubleClick(EUnit.Knight);
        Assert.False(Portrait(EUnit.Mage).Locked);

        Drag(Portrait(EUnit.Mage), S.UnitSlots[2].transform.position);
        Assert.Equal(new[] { EUnit.Knight, EUnit.Knight, EUnit.Mage }, Units());
        Assert.Same(Portrait(EUnit.Mage).Infos, SlotOf(2).Infos);
        // Dropped off every slot, a dragged unit is gone: from the roster, or from the podium.
        Drag(Portrait(EUnit.Archer), new Vector3(5000f, 5000f, 0f));
        Assert.Equal(3, Units().Count);
        Drag(SlotOf(2), new Vector3(5000f, 5000f, 0f));
        Assert.Equal(new[] { EUnit.Knight, EUnit.Knight }, Units());

        // The class histogram holds one triangle per class of each unit.
        CharacterStats.Class[] classes = (CharacterStats.Class[])System.Enum.GetValues(typeof(CharacterStats.Class));
        List<CharacterInfo> team = MonoSingleton<CharacterManager>.Instance.Units;
        for (int i = 0; i < classes.Length; i++)
            Assert.Equal(team.Count(c => (c.stats.classFlags & classes[i]) != 0),
                S.Histogram.Cast<Transform>().Count(t => t.GetComponent<UnityEngine.UI.Image>().color == CharacterStats.CHARACTER_CLASS_COLORS[i]));

        // The team is full: a double-click finds no free slot.
        DoubleClick(EUnit.Fairy, EUnit.Archer);
        Assert.Equal(3, Units().Count);

        // An item icon dragged onto the second item slot is equipped there.
        ItemIcon potion = S.ItemList.GetComponentsInChildren<ItemIcon>().First(i => i.Item != null && i.Item.ID == 0);
        Drag(potion, S.ItemSlots[1].transform.position);
        Assert.Equal(0, MonoSingleton<ItemManager>.Instance.Items[1].ID);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SaveLoadAndDeleteTeams()
    {
        // Two error texts: no name, then a name but no units.
        S.Camp.SaveTeam();
        Assert.Equal("Give your team a name.", S.ErrorMessage.text);
        S.TeamName.text = "Wall";
        S.Camp.SaveTeam();
        Assert.Equal("Not enough mercenaries in the team.", S.ErrorMessage.text);
        Assert.Equal(2, S.SaveIndicator.Triggers.Count(t => t == "Error"));

        DoubleClick(EUnit.Knight, EUnit.Healer, EUnit.Archer);
        S.Camp.SaveTeam();
        Assert.Equal("Success", S.SaveIndicator.Triggers.Last());
        Assert.Equal(string.Empty, S.ErrorMessage.text);
        string saved = S.Camp.GetTeam().Serialize();
        // An edit not saved yet turns the warning on.
        DoubleClick(EUnit.Mage);
        Assert.True(S.SaveIndicator.Bools["Warning"]);
        // Typing follows too: no saved team has this name to differ from.
        S.TeamName.text = "Duo";
        Assert.False(S.SaveIndicator.Bools["Warning"]);

        // The saved team shows in the list, and choosing it loads it back as it was.
        UITeam entry = S.TeamList.UITeams[0];
        Assert.True(entry.gameObject.activeSelf);
        Assert.False(S.TeamList.UITeams[1].gameObject.activeSelf);
        entry.OnPointerClick(Pointer());
        Assert.Equal(saved, S.Camp.GetTeam().Serialize());
        Assert.False(S.SaveIndicator.Bools["Warning"]);

        // Deleting it empties the camp and the list.
        entry.DeleteTeam();
        Assert.Empty(Units());
        Assert.Equal(string.Empty, S.TeamName.text);
        Assert.False(entry.gameObject.activeSelf);
        Assert.Null(TeamManager.Instance.Teams[0]);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TwoLocalPlayersThenTheFight()
    {
        ArenaScene.Register();
        DoubleClick(EUnit.Knight, EUnit.Mage);
        Assert.False(S.FightButton.Enabled);

        S.Camp.ChangePlayer();
        Assert.Equal(Constants.PLAYER_COLORS[1], S.TeamIndicator.color);
        Assert.Empty(Units());
        DoubleClick(EUnit.Archer);
        // Below SoulShards units for player 2: the button stays off and a click does nothing.
        S.FightButton.OnPointerClick(Pointer());
        Assert.Equal(Scenes.CAMP, SceneManager.GetActiveScene().name);
        DoubleClick(EUnit.Healer);
        Assert.True(S.FightButton.Enabled);
        // A rules change reaches the button: 3 souls need 3 units a team.
        S.Rules.SoulsButton();
        Assert.False(S.FightButton.Enabled);
        S.Rules.SoulsButton();
        Assert.True(S.FightButton.Enabled);

        // Back to player 1, whose team comes back; the fight takes both teams to the arena.
        S.Camp.ChangePlayer();
        Assert.Equal(new[] { EUnit.Knight, EUnit.Mage }, Units());
        S.FightButton.OnPointerClick(Pointer());
        EngineHost.Run(2f);
        Assert.Equal(Scenes.HOTSEAT, SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { EUnit.Knight, EUnit.Mage }, Team.GetTeam(ETeam.Blue).Members.Select(u => u.UnitType));
        Assert.Equal(new[] { EUnit.Archer, EUnit.Healer }, Team.GetTeam(ETeam.Red).Members.Select(u => u.UnitType));
        Assert.Equal(TurnbaseGameLogic.EGameState.Deploying, TurnbaseGameLogic.Instance.GameState);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MatchRulesCycleAndTheTeamFollows()
    {
        CanvasGroup panel = S.Rules.GetComponent<CanvasGroup>();
        Assert.Equal(0f, panel.alpha);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.Equal(1f, panel.alpha);

        DoubleClick(EUnit.Knight, EUnit.Knight, EUnit.Mage);
        S.Rules.SoulsButton();
        S.Rules.TurnTimeButton();
        S.Rules.TurnTimerTrigger();
        S.Rules.SameMercsButton();
        Assert.Equal(new[] { "3", "5", "3", "2:30" }, new[] { S.SoulsText.text, S.MercsText.text, S.SameMercsText.text, S.TimeText.text });
        // Three knights allowed now: the portrait unlocks.
        Assert.False(Portrait(EUnit.Knight).Locked);
        GameConfiguration config = Singleton<GameConfiguration>.Instance;
        Assert.True(config.TurnTimer);
        Assert.Equal(150f, config.TurnTime);

        // Team size wraps 5 -> 1 and caps souls and repeats; the team and the slots follow, and the
        // other player's team (with two items) when it is loaded back into the fewer slots.
        for (int id = 0; id < 2; id++)
            Drag(S.ItemList.GetComponentsInChildren<ItemIcon>().First(i => i.Item != null && i.Item.ID == id), S.ItemSlots[id].transform.position);
        S.Camp.ChangePlayer();
        S.Rules.MercsButton();
        S.Camp.ChangePlayer();
        Assert.Equal(new[] { 1, 1, 1 }, new[] { config.MaxMercenaries, config.SameMercenaries, config.SoulShards });
        Assert.Equal(new[] { EUnit.Knight }, Units());
        Assert.Equal(new[] { true, false, false, false, false }, S.UnitSlots.Select(s => s.gameObject.activeSelf));
        // Souls cycle up to the smaller of the team size and 3.
        S.Rules.MercsButton();
        S.Rules.SoulsButton();
        S.Rules.SoulsButton();
        Assert.Equal("1", S.SoulsText.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BrowseTheRosterItemsAndCharacterPanel()
    {
        S.UnitList.TriggerSort((int)CharacterStats.Class.TANK);
        S.UnitList.SetSortOrder(false);
        CharacterPortrait[] shown = S.UnitList.GetComponentsInChildren<CharacterPortrait>().Where(p => p.Infos != null).ToArray();
        // Tanks first, names descending within each group, the others greyed.
        Assert.Equal(new[] { EUnit.Champion, EUnit.Knight }, shown.Take(2).Select(p => (EUnit)p.Infos.id));
        Assert.All(shown.Skip(2), p => Assert.Same(S.GrayScale, p.Portrait.material));
        Assert.Null(shown[0].Portrait.material);
        Assert.Equal(shown.Skip(2).Select(p => p.Infos.name).OrderByDescending(n => n), shown.Skip(2).Select(p => p.Infos.name));

        // Equipment filter: equipment first, consumables greyed.
        S.ItemList.SendMessage("TriggerSort", (int)Gameplay.Item.EItemType.Equipment);
        ItemIcon[] items = S.ItemList.GetComponentsInChildren<ItemIcon>().Where(i => i.Item != null).ToArray();
        int equipments = items.Count(i => i.Item.Type == Gameplay.Item.EItemType.Equipment);
        Assert.True(equipments > 0);
        Assert.All(items.Take(equipments), i => Assert.Equal(Gameplay.Item.EItemType.Equipment, i.Item.Type));
        Assert.All(items.Skip(equipments), i => Assert.Equal(Color.grey, i.Image.color));

        // The panel shows a character and steps through the sorted roster.
        shown[1].ShowCharacterInfos();
        Assert.Equal(1f, S.Panel.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(((EUnit)shown[1].Infos.id).ToString().ToUpper(), S.PanelName.text);
        int abilities = shown[1].Infos.abilities.Count;
        Assert.Equal(abilities, S.Abilities.Count(a => a.gameObject.activeSelf));
        S.Panel.LoadNext();
        Assert.Equal(((EUnit)shown[2].Infos.id).ToString().ToUpper(), S.PanelName.text);
        // The abilities are shown by name, translated again in the widgets that stay shown.
        Assert.Equal(shown[2].Infos.abilities.SelectMany(a => a.AvailableIDs).Select(id => Localization.Localization.Map["SPELL_" + id + "_NAME"].Value.ToUpper()),
            S.Abilities.Where(a => a.gameObject.activeSelf).Select(a => a.GetComponentInChildren<UnityEngine.UI.Text>().text));
        S.Panel.LoadPrevious();
        S.Panel.LoadPrevious();
        Assert.Equal(((EUnit)shown[0].Infos.id).ToString().ToUpper(), S.PanelName.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SceneLoaderNavigates()
    {
        EngineHost.RegisterScene(Scenes.TOWN, () => { });
        EngineHost.RegisterScene(Scenes.MAIN_MENU, () => { });
        S.Loader.LoadTown();
        Assert.Equal(Scenes.TOWN, SceneManager.GetActiveScene().name);
        Assert.Null(MonoSingleton<CampTeamManager>.Instance);
        S.Loader.LoadMainMenu();
        Assert.Equal(Scenes.MAIN_MENU, SceneManager.GetActiveScene().name);
        // Local mode loads a fresh camp for a local game.
        S.Loader.LocalMode();
        Assert.Equal(Scenes.CAMP, SceneManager.GetActiveScene().name);
        Assert.True(Singleton<Game>.Instance.LocalGame);
        Assert.NotSame(S, CampScene.Current);
        CampScene.Current.Loader.LoadCamp();
        Assert.False(Singleton<Game>.Instance.LocalGame);
        CampScene.Current.Loader.QuitGame();
        Assert.True(EngineHost.QuitRequested);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SameMercenaryLimitCountsWhatTheSlotsHold()
    {
        DoubleClick(EUnit.Knight, EUnit.Knight, EUnit.Mage);
        // Moving a knight onto the other knight at the limit replaces it: one knight is left.
        Drag(SlotOf(0), S.UnitSlots[1].transform.position);
        Assert.Equal(new[] { EUnit.Knight, EUnit.Mage }, Units().OrderBy(u => u).ToArray());
        Assert.Null(SlotOf(0).Infos);
        Assert.False(Portrait(EUnit.Knight).Locked);
        // The mage dropped onto the knight frees the knight type entirely.
        DoubleClick(EUnit.Knight);
        Drag(SlotOf(2), S.UnitSlots[1].transform.position);
        Assert.Equal(1, MonoSingleton<CharacterManager>.Instance.UnitTypeCount[EUnit.Knight]);
        Assert.Equal(new[] { EUnit.Knight, EUnit.Mage }, Units().OrderBy(u => u).ToArray());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ARulesChangeTrimsTheTeam()
    {
        // A knight moved to slot 3 goes to the end of the team; a lower repeat limit empties the
        // slot of the knight it drops, not the mage's.
        DoubleClick(EUnit.Knight, EUnit.Knight, EUnit.Mage);
        Drag(SlotOf(0), S.UnitSlots[3].transform.position);
        for (int i = 0; i < 4; i++)
            S.Rules.SameMercsButton();
        Assert.Equal(new[] { EUnit.Knight, EUnit.Mage }, Units());
        Assert.Equal(new EUnit?[] { null, EUnit.Knight, EUnit.Mage, null }, Enumerable.Range(0, 4).Select(i => (EUnit?)SlotOf(i).Infos?.id));
        S.Rules.SameMercsButton();

        // Loaded beyond the limit, the last unit of the repeated type goes, and its slot empties.
        S.Camp.LoadTeam(new TeamSettings("{\"name\":\"K\",\"units\":[{\"id\":0,\"specId\":0},{\"id\":5,\"specId\":0},{\"id\":0,\"specId\":0},{\"id\":0,\"specId\":0}],\"items\":[]}"));
        Assert.Equal(new[] { EUnit.Knight, EUnit.Mage, EUnit.Knight }, Units());
        Assert.Null(SlotOf(3).Infos);
        // Team size 1 (repeats capped to 1) keeps the first knight, gives back the counts of
        // the others and empties their slots.
        S.Rules.MercsButton();
        Assert.Equal(new[] { EUnit.Knight }, Units());
        Assert.Equal(0, MonoSingleton<CharacterManager>.Instance.UnitTypeCount[EUnit.Mage]);
        S.Rules.MercsButton();
        Assert.True(S.UnitSlots[1].gameObject.activeSelf);
        Assert.Null(SlotOf(1).Infos);
        EngineHost.Step();
        Assert.Equal(1, S.Histogram.childCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    static TeamSettings Settings(string name, params int[] ids)
    {
        TeamSettings t = new TeamSettings { Name = name };
        t.Units.AddRange(ids.Select(id => new TeamSettings.SUnit { Id = id }));
        return t;
    }

    [Fact]
    public void SaveChecksRefuseReplaceAndFillEveryEntry()
    {
        TeamManager teams = TeamManager.Instance;
        Assert.False(teams.SaveTeam(Settings("", 0)));
        Assert.False(teams.SaveTeam(Settings("A")));
        Assert.True(teams.SaveTeam(Settings("A", 0, 1, 2)));
        Assert.True(teams.SaveTeam(Settings("A", 3, 4, 5)));
        Assert.Equal(new[] { 3, 4, 5 }, teams.Teams[0].Units.Select(u => u.Id));
        Assert.Null(teams.Teams[1]);
        for (int i = 1; i < 50; i++)
            Assert.True(teams.SaveTeam(Settings("T" + i, 0, 1, 2)));
        // Every entry taken: a new name fails with the Error trigger and no text.
        S.TeamName.text = "Full";
        DoubleClick(EUnit.Knight);
        S.Camp.SaveTeam();
        Assert.Equal("Error", S.SaveIndicator.Triggers.Last());
        Assert.Equal(string.Empty, S.ErrorMessage.text);
        Assert.All(S.TeamList.UITeams, t => Assert.True(t.gameObject.activeSelf));
    }

    [Fact]
    public void TeamSettingsJsonRoundTripAndTheSavedTeamsOutliveTheSession()
    {
        TeamSettings team = Settings("Duo", 2, 7, 2);
        team.ItemIds.AddRange(new[] { 5, 0 });
        TeamSettings back = new TeamSettings(team.Serialize(true));
        Assert.Equal(team.Serialize(), back.Serialize());
        Assert.Equal(2, back.SameMercenaries);

        Assert.True(TeamManager.Instance.SaveTeam(team));
        typeof(Singleton<TeamManager>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Assert.Equal(team.Serialize(), TeamManager.Instance.Teams[0].Serialize());
        Assert.Equal(50, TeamManager.Instance.Teams.Count);
    }
}
