/*
 * Plays short scripted matches through ArenaScene clicks, end turns and timed waits to check items
 * end to end: chests and loot tiles that open on turn countdowns and let a unit pick from its
 * team's chest list, team items used on units with their charges and the one-item-a-turn limit,
 * and the item database and icon tooltip. StartPlaying places the saved-team JSON Blue and Red,
 * whose units and items are given as ids, and plays past the first two team turns.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using Gameplay;
using UnityEngine;
using Xunit;

public class ItemTests
{
    /// <summary>
    /// Blue owns items 0 and 1, the potion and the bomb in the tests below; Red owns item 2.
    /// </summary>
    const string Blue = "{\"name\":\"Blue\",\"units\":[{\"id\":0,\"specId\":0},{\"id\":4,\"specId\":0},{\"id\":3,\"specId\":0}],\"items\":[0,1]}";
    const string Red = "{\"name\":\"Red\",\"units\":[{\"id\":2,\"specId\":0},{\"id\":0,\"specId\":0}],\"items\":[2]}";

    public ItemTests()
    {
        TestWorld.Reset();
        ChestPanel.Opened = false;
    }

    static Team BlueTeam { get { return Team.GetTeam(ETeam.Blue); } }
    static UnitBe UnitAt(int x, int y) { return Singleton<Game>.Instance.GetUnit(new TilePosition(x, y)); }

    // The player waits out the end-turn cooldown.
    static void EndTurns(int count)
    {
        // count is in team turns: 2 ends Blue's and Red's turns and hands play back to Blue.
        for (int i = 0; i < count; i++)
        {
            MonoSingleton<UIManager>.Instance.Unlock();
            ArenaScene.EndTurn();
        }
    }

    // Select, aim, confirm.
    static void Move(int x, int y, int toX, int toY)
    {
        ArenaScene.Click(x, y);
        ArenaScene.Click(toX, toY);
        ArenaScene.Click(toX, toY);
        ArenaScene.Wait(2f);
    }

    // Blue: knight (0,0), healer (0,1), fairy (0,2); Red: champion (9,0), knight (9,1).
    static void StartPlaying()
    {
        ArenaScene.StartMatch(Blue, Red);
        EndTurns(2);
    }

    [Fact]
    public void UnitNextToAnOpenChestTakesTheItemItPicks()
    {
        StartPlaying();
        Move(0, 0, 3, 0);
        // The chest on tile (4,0) starts closed and opens by itself after its turn countdown, here
        // two more team turns.
        Chest chest = MapCreator.TileMap[4, 0].AttachedChest;
        Assert.False(chest.Active);
        EndTurns(2);
        Assert.True(chest.Active);

        Move(3, 0, 4, 1);
        // From (4,1) the unit is next to the chest and can take the Chest action; the open panel
        // freezes game clicks until a pick is made.
        ArenaScene.Action(AbilitySlot.Chest);
        Assert.True(ChestPanel.Opened);
        Assert.True(MonoSingleton<cursor>.Instance.FreezeGameClicks);
        ArenaScene.Pick(1);

        // Pick(1) takes the second of Blue's five chest items, id 8, and appends it to the bar
        // after 0 and 1; Blue's chest list is left with 7, 9, 10, 11 while Red's keeps its five.
        Assert.Equal(new[] { 0, 1, 8 }, BlueTeam.Items.ConvertAll(i => i.ID));
        Assert.Equal(new[] { 7, 9, 10, 11 }, ChestPanel.Items[ETeam.Blue].ConvertAll(i => i.ID));
        Assert.Equal(5, ChestPanel.Items[ETeam.Red].Count);
        Assert.False(ChestPanel.Opened || chest.Active);
        Assert.True(UnitAt(4, 1).HasActed);
        // With its move and action spent, the next click selects as usual.
        Move(0, 1, 1, 1);
        Assert.NotNull(UnitAt(1, 1));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void UnitSteppingOnAPoppedLootTileGetsAFreePick()
    {
        StartPlaying();
        Move(0, 2, 2, 4);
        LootTile loot = Object.FindObjectOfType<LootTile>();
        // Pops at the fifth team turn end, deployment included; the pop is shown after the turn.
        EndTurns(4);
        ArenaScene.Wait(4f);
        // The four seconds let the pop animation reach its State value of 2 before it is read.
        Assert.Equal(2, loot.Animator.Integers["State"]);

        Move(2, 4, 4, 6);
        Assert.True(ChestPanel.Opened);
        ArenaScene.Pick(0);

        // Pick(0) takes the first chest item, id 7; Blue's chest list goes from five to four.
        Assert.Equal(new[] { 0, 1, 7 }, BlueTeam.Items.ConvertAll(i => i.ID));
        Assert.Equal(4, ChestPanel.Items[ETeam.Blue].Count);
        Assert.False(ChestPanel.Opened);
        // Emptying the tile restarts its countdown at ResetTime, and its animator goes back to
        // State 0 a moment later.
        Assert.Equal(loot.ResetTime, loot.MidTurnsBeforePops);
        ArenaScene.Wait(0.1f);
        Assert.Equal(0, loot.Animator.Integers["State"]);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TeamItemUsedOnATargetAppliesItsEffectsAndAnEmptyItemLeavesTheBar()
    {
        StartPlaying();
        UnitBe champion = UnitAt(9, 0);
        ItemIcon bombIcon = GameObject.Find("BluePlayerUI").GetComponentsInChildren<ItemIcon>(true)[1];
        Assert.True(bombIcon.gameObject.activeSelf);

        // A cancelled click leaves one use for the next target.
        ArenaScene.Item(1);
        ArenaScene.RightClick();
        ArenaScene.Item(1);
        ArenaScene.Click(9, 0);
        ArenaScene.Wait(1f);

        // The bomb deals 3 to the enemy champion, uses its only charge and leaves both the list
        // and the bar, so only the potion, id 0, remains.
        Assert.Equal(champion.MaxHP - 3, champion.CurrentHP);
        Assert.Equal(new[] { 0 }, BlueTeam.Items.ConvertAll(i => i.ID));
        Assert.False(bombIcon.gameObject.activeSelf);

        // One item a team turn.
        ArenaScene.Item(0);
        ArenaScene.Click(0, 0);
        ArenaScene.Wait(1f);
        // The potion, tried on the own knight in the same team turn, is refused and keeps its 2
        // charges.
        Assert.Equal(2, BlueTeam.Items[0].Charges);
        Assert.Empty(EngineHost.Exceptions);
    }

    // The database as a scene holds it: the type sprites are filled before the object wakes.
    static ItemDatabase LoadDatabase()
    {
        GameObject go = new GameObject("ItemDatabase");
        // Unity defers Awake on an inactive object until SetActive(true); without the
        // SetActive(false) the load would run with typeSprites still unset.
        go.SetActive(false);
        ItemDatabase db = go.AddComponent<ItemDatabase>();
        db.typeSprites = new Sprite[3];
        go.SetActive(true);
        return db;
    }

    [Fact]
    public void DatabaseLoadsEveryItemWithItsIconAndRaisesLoaded()
    {
        int loaded = 0;
        Events.Instance.AddListener<OnItemDatabaseLoaded>(e => loaded++);
        ItemDatabase db = LoadDatabase();
        // Reads EffectApplyer's private static _effectType table by reflection; every effect type
        // of every item must be one of its keys.
        IDictionary handled = (IDictionary)typeof(EffectApplyer).GetField("_effectType", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        Assert.Same(db, ItemDatabase.Instance);
        Assert.True(db.Loaded);
        Assert.Equal(1, loaded);
        Assert.Equal(12, db.Items.Count);
        for (int i = 0; i < db.Items.Count; i++)
        {
            Item item = db.Items[i];
            // Saved teams name items by their index in the list.
            Assert.Equal(i, item.ID);
            // Icon sprites are named by the index plus 600, e.g. item 3 has icon "603", and
            // descriptions by an index key.
            Assert.Equal((600 + i).ToString(), item.Icon.name);
            Assert.NotEmpty(item.Effects);
            Assert.All(item.Effects, e => Assert.True(handled.Contains(e.Type), e.Type + " is not applied"));
            Assert.Contains(item.Target, new[] { ETarget.Self, ETarget.Enemy });
            Assert.Equal("$ITEM_" + i + "_DESC$", item.Description);
        }
        // Of the 12 items, 5 go into chests, matching the five each team's chest list holds at the
        // start, and 7 are available locally.
        Assert.Equal(5, db.Items.Count(i => i.ChestItem));
        Assert.Equal(7, db.Items.Count(i => i.AvailableLocal));
        Assert.True(db.Items[5].RequireSlot && db.Items[5].Equipment);
        Assert.Equal(EEffectType.SlowAffliction, db.Items[4].Effects[1].FamilyType);
        // The icons the scripts and the spell data name are there too.
        foreach (int id in new[] { Chest.ChestOpenIconID, 301, 304, 306, 310, 315 }.Concat(SpellDatabase.Instance.Spells.Select(sp => sp.IconID)))
            Assert.True(SpriteDatabase.Instance.Sprites.ContainsKey(id));

        // An item without a type attribute is kept, with no type, and the load completes.
        TextAsset xml = (TextAsset)Resources.Load("ItemDatabase", typeof(TextAsset));
        FieldInfo text = typeof(TextAsset).GetField("m_Text", BindingFlags.NonPublic | BindingFlags.Instance);
        string original = xml.text;
        // Dropping type="0" from the element with target="8" leaves item 0 without a type; m_Text,
        // TextAsset's private field, is set by reflection and restored in finally so the shared
        // asset stays as loaded.
        text.SetValue(xml, original.Replace("type=\"0\" target=\"8\"", "target=\"8\""));
        try { typeof(ItemDatabase).GetMethod("LoadFromXML", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(db, null); }
        finally { text.SetValue(xml, original); }
        // The reload raises OnItemDatabaseLoaded again, 1 to 2, and replaces the list rather than
        // adding to it, so the count stays 12.
        Assert.Equal(2, loaded);
        Assert.Equal(12, db.Items.Count);
        Assert.Equal(Item.EItemType.None, db.Items[0].Type);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ChestOpensAfterItsCountdownAndCountsAgainFromResetTimeOnceClosed()
    {
        GameObject go = new GameObject("Chest");
        Animator animator = go.AddComponent<Animator>();
        Chest chest = go.AddComponent<Chest>();
        EngineHost.Step();
        int selfOpen = 0;
        Events.Instance.AddListener<ChestSelfOpenEvent>(e => selfOpen++);

        // A fresh chest opens on the third team-turn end: two leave it closed, the third opens it
        // and sets the animator's Open flag.
        for (int i = 0; i < 2; i++)
            Events.Instance.Raise(new OnTeamHasFinishedTurnEvent());
        Assert.False(chest.Active);
        Events.Instance.Raise(new OnTeamHasFinishedTurnEvent());
        Assert.True(chest.Active && animator.Bools["Open"]);
        // An open chest stays open and does not count.
        Events.Instance.Raise(new OnTeamHasFinishedTurnEvent());
        Assert.Equal(1, selfOpen);

        chest.Close();
        Assert.False(animator.Bools["Open"]);
        // Once closed it counts from ResetTime: with ResetTime n, n − 1 turn ends leave it closed
        // and the nth reopens it, the second self-open.
        for (int i = 0; i < chest.ResetTime - 1; i++)
            Events.Instance.Raise(new OnTeamHasFinishedTurnEvent());
        Assert.False(chest.Active);
        Events.Instance.Raise(new OnTeamHasFinishedTurnEvent());
        Assert.True(chest.Active);
        Assert.Equal(2, selfOpen);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ItemsGoOnlyOnTheirTargetKindAndOneUseSpendsOneChargeAFreshTeamTurnAllowsAnother()
    {
        StartPlaying();
        UnitBe knight = UnitAt(0, 0);
        Item potion = BlueTeam.Items[0];

        // A Self item on an enemy does nothing; on an own unit it is used and keeps its last charge.
        ArenaScene.Item(0);
        ArenaScene.Click(9, 0);
        ArenaScene.Wait(1f);
        // A Self item clicked on an enemy is not used, so the team's one use this turn stays free.
        Assert.False(BlueTeam.ItemUsed);
        ArenaScene.Click(0, 0);
        ArenaScene.Wait(1f);
        Assert.True(BlueTeam.ItemUsed);
        Assert.Equal(1, potion.Charges);
        Assert.Same(potion, BlueTeam.Items[0]);

        // Next Blue turn: an Enemy item on an own unit does nothing.
        EndTurns(2);
        Assert.False(BlueTeam.ItemUsed);
        ArenaScene.Item(1);
        ArenaScene.Click(0, 0);
        ArenaScene.Wait(1f);
        Assert.Equal(knight.MaxHP, knight.CurrentHP);
        Assert.Equal(2, BlueTeam.Items.Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void UseOnTwoTargetsSpendsOneChargeAndEquipsEachWithItsOwnEffect()
    {
        StartPlaying();
        UnitBe knight = UnitAt(0, 0), healer = UnitAt(0, 1);
        int knightResistance = knight.CurrentResistance, healerResistance = healer.CurrentResistance;
        Item amulet = ItemDatabase.Instance.Items[5].Clone();
        amulet.Charges = 2;

        amulet.Use(new[] { knight, healer });

        // Two targets cost one charge, 2 to 1, while each target gains +1 resistance through its
        // own effect instance.
        Assert.Equal(1, amulet.Charges);
        Assert.Equal(knightResistance + 1, knight.CurrentResistance);
        Assert.Equal(healerResistance + 1, healer.CurrentResistance);
        Assert.NotSame(knight.State.Effects.Last(), healer.State.Effects.Last());
        // Each target is equipped with its own copy: the knight's holds 1 charge, the count after
        // the use, and the healer's is not the amulet object.
        Assert.Equal(1, knight.Equipments.Single().Charges);
        Assert.NotSame(amulet, healer.Equipments.Single());
        // Kept across effect updates (midTurns -1), without stacking.
        EndTurns(2);
        Assert.Equal(knightResistance + 1, knight.CurrentResistance);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SelectedItemIconShowsTheTranslatedNameAndDescriptionsInItsTooltip()
    {
        ItemDatabase db = LoadDatabase();
        GameObject tooltipObject = new GameObject("Tooltip");
        Tooltip tooltip = tooltipObject.AddComponent<Tooltip>();
        tooltip.Name = ArenaScene.LocalizedText(tooltipObject, "Name");
        tooltip.Description = ArenaScene.LocalizedText(tooltipObject, "Description");
        tooltip.EffectDescription = ArenaScene.LocalizedText(tooltipObject, "EffectDescription");
        tooltipObject.SetActive(false);
        GameObject iconObject = new GameObject("Icon");
        iconObject.AddComponent<UnityEngine.UI.Image>();
        ItemIcon icon = iconObject.AddComponent<ItemIcon>();
        icon.Tooltip = tooltip;

        icon.Item = db.Items[0];
        icon.OnSelect();
        Assert.True(tooltipObject.activeSelf);
        Assert.Equal(new[] { "Potion", "A healing draught.", "Heals 4 HP." }, new[] { tooltip.Name.text, tooltip.Description.text, tooltip.EffectDescription.text });
        // Loaded again while shown.
        icon.Item = db.Items[1];
        icon.OnSelect();
        Assert.Equal("Bomb", tooltip.Name.text);
        Assert.Equal("Deals 3 damage.", tooltip.EffectDescription.text);

        icon.OnDeselect();
        Assert.False(tooltipObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }
}
