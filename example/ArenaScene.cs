using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part of a hot-seat match: builds the arena scene as the editor would (the game's
/// components with their serialized fields and prefabs), starts a match with two teams and turns
/// commands into the input or button presses they stand for.
/// </summary>
public static class ArenaScene
{
    const int ItemSlots = 4;
    const int ChestSlots = 4;

    static ActionPanel s_ActionPanel;

    /// <summary>
    /// Registers the arena's builder for Scenes.HOTSEAT.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene(Scenes.HOTSEAT, Build);
    }

    /// <summary>
    /// Sets the two players' teams and loads the arena as CampTeamManager.LaunchLocalGame does, then
    /// runs frames until both teams stand on the arena and deployment has begun.
    /// </summary>
    public static void StartMatch(string blueTeamJson, string redTeamJson)
    {
        Register();
        CreateServices();
        Singleton<Game>.Instance.PlayersConfig.Players[0].Team = new TeamSettings(blueTeamJson);
        Singleton<Game>.Instance.PlayersConfig.Players[1].Team = new TeamSettings(redTeamJson);
        MonoSingleton<LoadingScreenManager>.Instance.LoadScene(Scenes.HOTSEAT, ELoadAnim.Doors, 0f);
        MonoSingleton<AudioManager>.Instance.PlayMusic(null, true, true);
        for (int i = 0; i < 600 && Singleton<Game>.Instance.Units.Count == 0; i++)
            EngineHost.Step();
        // MapVisual starts deployment one second after Red arrives.
        EngineHost.Run(1.1f);
    }

    /// <summary>
    /// A left press and release on tile (x, y), which cursor turns into a click event.
    /// </summary>
    public static void Click(int x, int y)
    {
        EngineHost.SetMousePosition(MapCreator.TileMap[x, y].transform.position);
        Press(0);
    }

    public static void RightClick()
    {
        Press(1);
    }

    /// <summary>
    /// The end-turn button. Its cooldown runs on the real clock (UIManager), so a press while it
    /// is locked waits for the button to unlock, as a player would.
    /// </summary>
    public static void EndTurn()
    {
        while (MonoSingleton<UIManager>.Instance.Locked)
            System.Threading.Thread.Sleep(50);
        MonoSingleton<UIManager>.Instance.EndTurn();
        EngineHost.Step();
    }

    /// <summary>
    /// The action panel's button for Unit1, Unit2 or Chest.
    /// </summary>
    public static void Action(AbilitySlot slot)
    {
        s_ActionPanel.Select((int)slot);
        EngineHost.Step();
    }

    /// <summary>
    /// Button n of the item bar of the team whose turn it is.
    /// </summary>
    public static void Item(int n)
    {
        foreach (RootPlayerUI root in Object.FindObjectsOfType<RootPlayerUI>())
        {
            if (root.TeamID == Singleton<TurnbaseGameLogic>.Instance.TeamTurn)
                ClickButton(root.GetComponentInChildren<UIItemList>().transform.GetChild(n).GetComponentInChildren<Button>(true));
        }
        EngineHost.Step();
    }

    /// <summary>
    /// Choice n of the chest panel.
    /// </summary>
    public static void Pick(int n)
    {
        ClickButton(Object.FindObjectOfType<ChestPanel>().ItemsIcon[n].GetComponent<Button>());
        EngineHost.Step();
    }

    public static void Wait(float seconds)
    {
        EngineHost.Run(seconds);
    }

    /// <summary>
    /// The round, the team in turn, the game state, the camera, a board of the tiles (x across, y
    /// down) with the units on them, each unit with its team, class, tile, HP and power, each team's
    /// items and souls, and the chest panel's choices while it is open.
    /// </summary>
    public static string Show()
    {
        TurnbaseGameLogic logic = Singleton<TurnbaseGameLogic>.Instance;
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Round " + logic.teamTurnNumber + " | Turn " + logic.TeamTurn + " | " + logic.GameState);
        Camera camera = Camera.main;
        sb.AppendLine("Camera (" + camera.transform.position.x.ToString("0.00") + "," + camera.transform.position.y.ToString("0.00") + ") size " + camera.orthographicSize.ToString("0.00"));
        Dictionary<TilePosition, char> marks = new Dictionary<TilePosition, char>();
        foreach (LavaTileMechanism o in Object.FindObjectsOfType<LavaTileMechanism>()) marks[o.Position] = '~';
        foreach (RuneOfPowerMechanism o in Object.FindObjectsOfType<RuneOfPowerMechanism>()) marks[o.Position] = 'P';
        foreach (BridgeMechanism o in Object.FindObjectsOfType<BridgeMechanism>()) marks[o.Position] = '=';
        TileBe[,] map = MapCreator.TileMap;
        sb.Append("   ");
        for (int x = 0; x < map.GetLength(0); x++)
            sb.Append(x.ToString().PadLeft(3));
        sb.AppendLine();
        for (int y = 0; y < map.GetLength(1); y++)
        {
            sb.Append(y.ToString().PadLeft(3));
            for (int x = 0; x < map.GetLength(0); x++)
            {
                TileBe tile = map[x, y];
                UnitBe unit = Singleton<Game>.Instance.GetUnit(tile.Position);
                string cell;
                if (unit != null)
                    cell = unit.TeamID.ToString().Substring(0, 1).ToLower() + Letter(unit);
                else if (tile.State == TileBe.EState.obstacle) cell = "#";
                else if (tile.State == TileBe.EState.chest) cell = tile.AttachedChest != null && tile.AttachedChest.Active ? "C" : "c";
                else if (tile.State == TileBe.EState.empty) cell = marks.ContainsKey(tile.Position) ? "_=" : "_";
                else if (FlagsHelper.IsSet(tile.SpecialState, TileBe.ESpecialState.Loot)) cell = "L";
                else if (marks.ContainsKey(tile.Position)) cell = marks[tile.Position].ToString();
                else cell = ".";
                sb.Append(cell.PadLeft(3));
            }
            sb.AppendLine();
        }
        foreach (UnitBe unit in Singleton<Game>.Instance.Units)
        {
            if (unit.CurrentHP <= 0)
                continue;
            sb.AppendLine("  " + unit.TeamID + " " + (unit is BridgeOpener ? "BridgeOpener" : unit.UnitType.ToString()) + " #" + unit.UID
                + " (" + unit.Position.x + "," + unit.Position.y + ") HP " + unit.CurrentHP + "/" + unit.MaxHP + " power " + unit.CurrentDamage
                + (unit.HasMoved ? " moved" : "") + (unit.HasActed ? " acted" : ""));
        }
        foreach (Team team in Team.s_Teams)
        {
            if (team.TeamID != ETeam.Neutral)
                sb.AppendLine("  " + team.TeamID + " items: " + Names(team.Items) + " | souls " + Singleton<EndGameManager>.Instance.Souls[(int)team.TeamID]);
        }
        if (ChestPanel.Opened)
            sb.AppendLine("  Chest panel: " + Names(ChestPanel.Items[logic.TeamTurn]));
        return sb.ToString();
    }

    /// <summary>
    /// Item ids with their charges, e.g. "0(2) 5(1)".
    /// </summary>
    static string Names(List<Gameplay.Item> items)
    {
        StringBuilder sb = new StringBuilder();
        foreach (Gameplay.Item item in items)
            sb.Append(item.ID + "(" + item.Charges + ") ");
        return sb.ToString().TrimEnd();
    }

    static string Letter(UnitBe unit)
    {
        if (unit is BridgeOpener) return "O";
        switch (unit.UnitType)
        {
            case EUnit.Knight: return "K";
            case EUnit.Archer: return "A";
            case EUnit.Champion: return "C";
            case EUnit.Fairy: return "F";
            case EUnit.Healer: return "H";
            case EUnit.Mage: return "M";
            case EUnit.Sentry: return "S";
            case EUnit.Aquamancer: return "Q";
            case EUnit.Lancer: return "L";
        }
        return "?";
    }

    static void Press(int button)
    {
        EngineHost.PressMouse(button);
        EngineHost.Step();
        EngineHost.ReleaseMouse(button);
        EngineHost.Step();
    }

    /// <summary>
    /// A player's click: only on a shown, interactable button whose canvas group lets it through.
    /// </summary>
    static void ClickButton(Button button)
    {
        CanvasGroup group = button != null ? button.GetComponentInParent<CanvasGroup>() : null;
        if (button != null && button.isActiveAndEnabled && button.interactable && (group == null || group.interactable))
            button.onClick.Invoke();
    }

    /// <summary>
    /// The objects that outlive scene loads in the game (made before the camp in a real run): the
    /// loading screen, the audio, the item database and the online manager.
    /// </summary>
    public static void CreateServices()
    {
        if (MonoSingleton<LoadingScreenManager>.Instance == null)
            new GameObject("LoadingScreen").AddComponent<LoadingScreenManager>();
        if (MonoSingleton<AudioManager>.Instance == null)
            new GameObject("Audio").AddComponent<AudioManager>();
        if (MonoSingleton<PhotonTurnbaseManager>.Instance == null)
            new GameObject("Photon").AddComponent<PhotonTurnbaseManager>();
        if (Gameplay.ItemDatabase.Instance == null)
        {
            GameObject go = Inactive("ItemDatabase");
            Gameplay.ItemDatabase database = go.AddComponent<Gameplay.ItemDatabase>();
            // One type icon per Item.EItemType value from 0.
            database.typeSprites = new Sprite[] { Blank("Consumable"), Blank("Equipment"), Blank("Orb") };
            go.SetActive(true);
        }
    }

    // ------------------------------------------------------------------ the scene

    /// <summary>
    /// The arena: camera, UI and input, radius, map visual and the map creator with its prefabs.
    /// Objects are filled while inactive and then activated, as a scene loads.
    /// </summary>
    static void Build()
    {
        Singleton<EndGameManager>.Instance.Call();

        // Camera
        GameObject cameraObject = Inactive("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>().orthographicSize = 5f;
        CameraMovement movement = cameraObject.AddComponent<CameraMovement>();
        movement.Depth = 1f;
        cameraObject.AddComponent<ShakeEffect>();
        // The controller sits on the main camera: its moves and limits read its own position.
        cameraObject.AddComponent<CameraController>().Cameras.Add(movement);
        cameraObject.SetActive(true);

        new GameObject("EventSystem").AddComponent<EventSystem>();

        // UI
        GameObject canvas = Inactive("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();

        cursor cursorComponent = Child(canvas, "Cursor").AddComponent<cursor>();
        for (int i = 0; i < System.Enum.GetValues(typeof(ECursor)).Length; i++)
            cursorComponent.CursorSkins.Add(new Texture2D(32, 32));
        Child(canvas, "UIManager").AddComponent<UIManager>();

        foreach (ETeam team in new[] { ETeam.Blue, ETeam.Red })
        {
            GameObject root = Child(canvas, team + "PlayerUI");
            root.AddComponent<RootPlayerUI>().TeamID = team;
            GameObject list = Child(root, "Items");
            list.AddComponent<GridLayoutGroup>();
            list.AddComponent<Animator>();
            list.AddComponent<UIItemList>();
            for (int i = 0; i < ItemSlots; i++)
                ItemButton(Child(list, "Slot " + i));
        }

        GameObject chestPanel = Child(canvas, "ChestPanel");
        chestPanel.AddComponent<CanvasGroup>();
        ChestPanel panel = chestPanel.AddComponent<ChestPanel>();
        Tooltip tooltip = Child(canvas, "Tooltip").AddComponent<Tooltip>();
        tooltip.Name = LocalizedText(tooltip.gameObject, "Name");
        tooltip.Description = LocalizedText(tooltip.gameObject, "Description");
        tooltip.EffectDescription = LocalizedText(tooltip.gameObject, "EffectDescription");
        panel.TooltipUsed = tooltip;
        for (int i = 0; i < ChestSlots; i++)
            ItemButton(Child(chestPanel, "Choice " + i));

        s_ActionPanel = Child(canvas, "ActionPanel").AddComponent<ActionPanel>();

        GameObject display = Child(canvas, "ActionDisplay");
        Child(display, "BlackCache").AddComponent<Animator>();
        display.AddComponent<ActionDisplayManager>();
        canvas.SetActive(true);

        // Radius
        GameObject radius = Inactive("RadiusManager");
        RadiusManager radiusManager = radius.AddComponent<RadiusManager>();
        typeof(RadiusManager).GetField("_radiusParent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(radiusManager, Child(radius, "Radius").transform);
        radiusManager.RadiusTilePrefab = RadiusTilePrefab();
        radius.SetActive(true);

        // Map visual and materials
        GameObject materials = Inactive("Materials");
        MaterialManager materialManager = materials.AddComponent<MaterialManager>();
        materialManager.SpriteDefault = new Material() { name = "SpriteDefault" };
        materialManager.GrayScale = new Material() { name = "GrayScale" };
        materialManager.ColorRGB = new Material() { name = "ColorRGB" };
        materialManager.Outline = new Material() { name = "Outline" };
        materialManager.OutlineBlue = new Material() { name = "OutlineBlue" };
        materialManager.OutlineOrange = new Material() { name = "OutlineOrange" };
        materials.SetActive(true);

        GameObject visual = Inactive("MapVisual");
        MapVisual mapVisual = visual.AddComponent<MapVisual>();
        mapVisual.MapID = MapCreator.EMap.Arena;
        mapVisual.GreyScaleMat = materialManager.GrayScale;
        Child(visual, "Fog");
        GameObject light = Child(visual, "Light");
        light.AddComponent<Animator>();
        mapVisual.Light = light.AddComponent<Light>();
        visual.SetActive(true);

        // Characters
        GameObject characters = Inactive("CharacterDatabase");
        CharacterDatabase database = characters.AddComponent<CharacterDatabase>();
        for (int id = (int)EUnit.Knight; id <= (int)EUnit.Lancer; id++)
        {
            GameObject skin = Inactive("Skin " + (EUnit)id);
            skin.AddComponent<UnitSkin>().Id = id;
            skin.AddComponent<SpriteRenderer>();
            skin.AddComponent<Animator>();
            skin.GetComponent<UnitSkin>().OutlineEffect = Child(skin, "Outline").transform;
            database.characterSkins.Add(skin.GetComponent<UnitSkin>());
        }
        characters.SetActive(true);

        // The prefabs of some classes' serialized fields, given to each unit of that class.
        WaterDrop drop = Prefab<WaterDrop>("WaterDrop");
        WaterBlock block = Prefab<WaterBlock>("WaterBlock");
        block.gameObject.AddComponent<BoxCollider2D>();
        Transform fireFall = Inactive("FireFall").transform;
        GameObject wind = Inactive("Wind");
        Events.Instance.AddListener<OnTeamArrivedOnArenaEvent>(e =>
        {
            foreach (UnitBe unit in Team.GetTeam(e.Team).Members)
            {
                if (unit is AquamancerBe aquamancer) { aquamancer.WaterDropPrefab = drop; aquamancer.WaterBlockPrefab = block; }
                if (unit is mageBe mage) mage.FX_FireFall = fireFall;
                if (unit is fairyBe fairy) fairy.WindFX = wind;
            }
        });

        // Map
        GameObject map = Inactive("MapCreator");
        MapCreator creator = map.AddComponent<MapCreator>();
        creator.Map = MapCreator.EMap.Arena;
        creator.TilePrefab = TilePrefab();
        creator.ChestPrefab = Prefab<Chest>("Chest");
        creator.ChestPrefab.gameObject.AddComponent<Animator>();
        creator.LootPrefab = Prefab<LootTile>("Loot");
        creator.LootPrefab.Animator = creator.LootPrefab.gameObject.AddComponent<Animator>();
        GameObject bag = Child(creator.LootPrefab.gameObject, "Bag");
        creator.LootPrefab.BagRenderer = bag.AddComponent<SpriteRenderer>();
        GridLayer layer = bag.AddComponent<GridLayer>();
        // The serialized position a GridLayer holds in a scene.
        typeof(GridLayer).GetField("_basePosition", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(layer, new TilePosition(0, 0));
        creator.BridgeOpenerPrefab = Prefab<BridgeOpener>("BridgeOpener");
        creator.BridgeOpenerPrefab.gameObject.AddComponent<BoxCollider2D>();
        creator.BridgePrefab = Prefab<BridgeMechanism>("Bridge");
        creator.LavaPrefab = Prefab<LavaTileMechanism>("Lava");
        creator.RunePrefab = Prefab<RuneOfPowerMechanism>("Rune");
        map.SetActive(true);
    }

    static TileBe TilePrefab()
    {
        TileBe tile = Prefab<TileBe>("Tile");
        tile.gameObject.AddComponent<BoxCollider2D>();
        tile.gameObject.AddComponent<MaterialChanger>();
        tile.AttackMouseHoverFeedBack = Child(tile.gameObject, "AttackHover");
        tile.AttackMouseHoverFeedBack.SetActive(false);
        tile.MoveMouseHoverFeedBack = Child(tile.gameObject, "MoveHover");
        tile.MoveMouseHoverFeedBack.SetActive(false);
        return tile;
    }

    static RadiusTile RadiusTilePrefab()
    {
        RadiusTile tile = Prefab<RadiusTile>("RadiusTile");
        tile.gameObject.AddComponent<BoxCollider2D>();
        // The first child is the hover mark that Start hides.
        Child(tile.gameObject, "Hover");
        tile.Hl_Up = Child(tile.gameObject, "Up").AddComponent<SpriteRenderer>();
        tile.Hl_Right = Child(tile.gameObject, "Right").AddComponent<SpriteRenderer>();
        tile.Hl_Down = Child(tile.gameObject, "Down").AddComponent<SpriteRenderer>();
        tile.Hl_Left = Child(tile.gameObject, "Left").AddComponent<SpriteRenderer>();
        return tile;
    }

    /// <summary>
    /// An item button: the icon's object holds the Image, Button, Animator and ItemIcon.
    /// </summary>
    static void ItemButton(GameObject slot)
    {
        GameObject icon = Child(slot, "Icon");
        icon.AddComponent<Image>();
        icon.AddComponent<Button>();
        icon.AddComponent<Animator>();
        ItemIcon itemIcon = icon.AddComponent<ItemIcon>();
        itemIcon.AnimImage = Child(icon, "Anim").AddComponent<Image>();
        itemIcon.MultiplierTag = Child(icon, "Charges").AddComponent<Text>();
    }

    /// <summary>
    /// A prefab: a live object kept inactive, with a sprite.
    /// </summary>
    static T Prefab<T>(string name) where T : Component
    {
        GameObject go = Inactive(name);
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<T>();
    }

    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// A text that the scripts localize (they send it OnTextChanged).
    /// </summary>
    public static Text LocalizedText(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Localization.UITextLocalizer>().GetComponent<Text>();
    }

    static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
