using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Builds the arena's tile map from Resources/Maps/{Map}.xml: tiles, spawns, chests, loot, the
/// map's mechanisms, then the teams of the match.
/// </summary>
public class MapCreator : MonoSingleton<MapCreator>
{
    public enum EMap
    {
        Arena
    }

    public static TileBe[,] TileMap;
    public static EMap MapID;

    public EMap Map;
    public TileBe TilePrefab;
    public Chest ChestPrefab;
    public LootTile LootPrefab;
    public BridgeOpener BridgeOpenerPrefab;
    public BridgeMechanism BridgePrefab;
    public LavaTileMechanism LavaPrefab;
    public RuneOfPowerMechanism RunePrefab;

    public bool Initialized;
    public List<TilePosition> BlueSpawns = new List<TilePosition>();
    public List<TilePosition> RedSpawns = new List<TilePosition>();
    public List<Vector2> CameraLimits = new List<Vector2>();
    public Vector3 firstTileBottomLeft;

    /// <summary>
    /// The map's neutral units (bridge openers), handed to the neutral team.
    /// </summary>
    private List<UnitBe> _mechanismUnits = new List<UnitBe>();

    protected override void Init()
    {
        // The game's listeners must be there before the map events are raised.
        Singleton<Game>.Instance.Call();
        Singleton<TurnbaseGameLogic>.Instance.Call();
    }

    private void Start()
    {
        Build();
        Team.CreateMatchTeams(_mechanismUnits);
    }

    /// <summary>
    /// Null off the map.
    /// </summary>
    public TileBe GetTileBe(int x, int y)
    {
        if (x < 0 || y < 0 || x >= TileMap.GetLength(0) || y >= TileMap.GetLength(1))
            return null;
        return TileMap[x, y];
    }

    private void Build()
    {
        MapID = Map;
        Initialized = false;
        Team.s_NextUID = 0;
        Events.Instance.Raise(new OnMapCreatorInitEvent());

        XmlNodeList rows = XMLHelper.extractNodes(XmlResource.Load("Maps/" + Map), "row");
        int width = rows[0].InnerText.Length;
        int height = rows.Count;
        TileMap = new TileBe[width, height];

        List<BridgeMechanism> bridges = new List<BridgeMechanism>();
        List<MechanismObject> objects = new List<MechanismObject>();
        for (int y = 0; y < height; y++)
        {
            string row = rows[y].InnerText;
            for (int x = 0; x < width; x++)
            {
                char c = row[x];
                TilePosition pos = new TilePosition(x, y);
                TileBe tile = Place(TilePrefab, pos);
                tile.name = "Tile " + x + "," + y;
                tile.Position = pos;
                tile.State = c == '#' ? TileBe.EState.obstacle : (c == '_' || c == '=') ? TileBe.EState.empty : TileBe.EState.unoccupied;
                TileMap[x, y] = tile;

                switch (c)
                {
                    case 'B': BlueSpawns.Add(pos); break;
                    case 'R': RedSpawns.Add(pos); break;
                    case 'C': Place(ChestPrefab, pos).Position = pos; break;
                    case 'L': Place(LootPrefab, pos).Position = pos; break;
                    case 'O':
                        BridgeOpener opener = Place(BridgeOpenerPrefab, pos);
                        opener.TeamID = ETeam.Neutral;
                        opener.UID = Team.s_NextUID++;
                        opener.Position = pos;
                        _mechanismUnits.Add(opener);
                        break;
                    case '=': bridges.Add(PlaceObject(BridgePrefab, pos)); break;
                    case '~': objects.Add(PlaceObject(LavaPrefab, pos)); break;
                    case 'P': objects.Add(PlaceObject(RunePrefab, pos)); break;
                }
            }
        }

        // Lava and runes work from the start; bridges start closed (their tiles empty).
        foreach (MechanismObject o in objects)
        {
            o.Active = true;
            o.Init();
        }
        foreach (BridgeMechanism bridge in bridges)
            bridge.Init();
        // Every bridge of the map belongs to each of its openers.
        foreach (UnitBe unit in _mechanismUnits)
        {
            foreach (BridgeMechanism bridge in bridges)
                ((Mechanism)unit).RelatedObjects[bridge.Position] = bridge;
            unit.Init(null);
            TileMap[unit.Position.x, unit.Position.y].State = TileBe.EState.merc;
        }

        // Index 0: min x and max y; index 1: max x and min y.
        Vector3 top = WorldPosition(width - 1, 0);
        Vector3 bottom = WorldPosition(0, height - 1);
        Vector3 right = WorldPosition(width - 1, height - 1);
        CameraLimits = new List<Vector2>() { new Vector2(firstTileBottomLeft.x, top.y), new Vector2(right.x, bottom.y) };

        Initialized = true;
        Events.Instance.Raise(new OnMapFinishedEvent());
    }

    private T Place<T>(T prefab, TilePosition pos) where T : Component
    {
        T o = Instantiate(prefab, WorldPosition(pos.x, pos.y), Quaternion.identity);
        o.transform.SetParent(transform);
        o.gameObject.SetActive(true);
        return o;
    }

    private T PlaceObject<T>(T prefab, TilePosition pos) where T : MechanismObject
    {
        T o = Place(prefab, pos);
        o.Position = pos;
        return o;
    }

    /// <summary>
    /// The world position of tile (x, y), as Radius places its tiles.
    /// </summary>
    private Vector3 WorldPosition(int x, int y)
    {
        return new Vector3(firstTileBottomLeft.x + TileBe.XOffset * (x + y), firstTileBottomLeft.y + TileBe.YOffset * (x - y), firstTileBottomLeft.z);
    }
}
