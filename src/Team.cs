using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A side of the match: its units, its items and its colour. Every team is registered in s_Teams.
/// </summary>
public class Team
{
    public static Team[] s_Teams = new Team[0];

    /// <summary>
    /// Next unit UID of the match; units of every team take theirs from it.
    /// </summary>
    public static int s_NextUID;

    public ETeam TeamID;
    public List<UnitBe> Members = new List<UnitBe>();
    public Color color;
    public List<Gameplay.Item> Items = new List<Gameplay.Item>();
    public bool ItemUsed;

    public static Team GetTeam(ETeam team)
    {
        foreach (Team t in s_Teams)
        {
            if (t.TeamID == team)
                return t;
        }
        return null;
    }

    public static Team GetEnemyTeam(ETeam team)
    {
        return GetTeam(team == ETeam.Blue ? ETeam.Red : ETeam.Blue);
    }

    public void AddItem(Gameplay.Item item)
    {
        Items.Add(item);
        Events.Instance.Raise(new OnNewItemEvent(item, TeamID));
    }

    /// <summary>
    /// The team's living units may move and act again on its next turn, and it may use an item again.
    /// </summary>
    public void EndTurn()
    {
        foreach (UnitBe unit in Members)
        {
            if (unit.Alive())
            {
                unit.HasMoved = false;
                unit.HasActed = false;
            }
        }
        ItemUsed = false;
    }

    /// <summary>
    /// Builds the teams of the match: each player's TeamSettings (Game.PlayersConfig) spawns its
    /// units on its team's spawn tiles and gets its items from the item database; the neutral team
    /// holds the map's own units. Raises OnTeamInitEvent and OnTeamArrivedOnArenaEvent per team,
    /// then OnAllUnitCreatedEvent and OnInitializeGameEvent.
    /// </summary>
    public static void CreateMatchTeams(List<UnitBe> neutralUnits)
    {
        Team neutral = new Team() { TeamID = ETeam.Neutral, color = Color.gray };
        neutral.Members.AddRange(neutralUnits);
        s_Teams = new Team[] { new Team() { TeamID = ETeam.Blue }, new Team() { TeamID = ETeam.Red }, neutral };

        for (int i = 0; i < Constants.PLAYER_COUNT; i++)
        {
            Team team = s_Teams[i];
            team.color = Constants.PLAYER_COLORS[i];
            TeamSettings settings = Singleton<Game>.Instance.PlayersConfig.Players[i].Team ?? new TeamSettings();

            Gameplay.ItemDatabase database = Gameplay.ItemDatabase.Instance;
            foreach (int id in settings.ItemIds)
            {
                Gameplay.Item item = database != null && database.Items != null ? database.Items.Find(it => it.ID == id) : null;
                if (item != null)
                    team.Items.Add(item.Clone());
            }
            Events.Instance.Raise(new OnTeamInitEvent() { Team = team.TeamID });

            List<TilePosition> spawns = team.TeamID == ETeam.Blue ? MonoSingleton<MapCreator>.Instance.BlueSpawns : MonoSingleton<MapCreator>.Instance.RedSpawns;
            for (int u = 0; u < settings.Units.Count && u < spawns.Count; u++)
            {
                team.Members.Add(team.Spawn(CharacterDatabase.obj.characters[settings.Units[u].Id], spawns[u]));
            }
            Events.Instance.Raise(new OnTeamArrivedOnArenaEvent() { Team = team.TeamID });
        }

        Events.Instance.Raise(new OnTeamInitEvent() { Team = ETeam.Neutral });
        Events.Instance.Raise(new OnTeamArrivedOnArenaEvent() { Team = ETeam.Neutral });
        Events.Instance.Raise(new OnAllUnitCreatedEvent());
        Events.Instance.Raise(new OnInitializeGameEvent());
    }

    /// <summary>
    /// The character's skin (or a bare object) with its class's script, a click collider, its
    /// team, UID and tile, then Init.
    /// </summary>
    private UnitBe Spawn(CharacterInfo info, TilePosition spawn)
    {
        UnitSkin skin = CharacterDatabase.obj.characterSkins.Find(s => s.Id == info.id);
        GameObject go;
        if (skin != null)
        {
            go = Object.Instantiate(skin).gameObject;
            go.SetActive(true);
        }
        else
        {
            go = new GameObject();
        }
        go.name = TeamID + " " + (EUnit)info.id;

        UnitBe unit = (UnitBe)go.AddComponent(UnitScripts[(EUnit)info.id]);
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        unit.TeamID = TeamID;
        unit.UID = s_NextUID++;
        unit.Position = new TilePosition(spawn.x, spawn.y);
        TileBe tile = MapCreator.TileMap[spawn.x, spawn.y];
        go.transform.position = tile.transform.position;
        unit.Init(info);
        tile.State = TileBe.EState.merc;
        return unit;
    }

    private static readonly Dictionary<EUnit, System.Type> UnitScripts = new Dictionary<EUnit, System.Type>()
    {
        { EUnit.Knight, typeof(knightBe) },
        { EUnit.Archer, typeof(archerBe) },
        { EUnit.Champion, typeof(championBe) },
        { EUnit.Fairy, typeof(fairyBe) },
        { EUnit.Healer, typeof(healerBe) },
        { EUnit.Mage, typeof(mageBe) },
        { EUnit.Sentry, typeof(SentryBe) },
        { EUnit.Aquamancer, typeof(AquamancerBe) },
        { EUnit.Lancer, typeof(LancerBe) },
    };
}
