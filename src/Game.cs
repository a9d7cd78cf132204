/*
 * Holds the match-wide lists of units and arena tiles and answers lookups on them by linear scan.
 * Units are rebuilt from every team's members when all units are created. The tile list is a
 * flattened copy of MapCreator.TileMap; it is set to null on scene load, on map creator init or by
 * ClearArenaTiles, and is rebuilt when the map finishes or on the next ArenaTiles read. It also
 * finds walkable neighbours of a tile and reports whether an online room is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class Game : Singleton<Game>
{
    public bool LocalGame;
    public bool Playing;
	public EGameMode GameMode;

	public PlayersConfiguration PlayersConfig = new PlayersConfiguration();

    public List<UnitBe> Units = new List<UnitBe>();
	private List<TileBe> _arenaTiles = new List<TileBe>();

	public List<TileBe> ArenaTiles
	{
		get 
		{
			// A null list means it was invalidated; it is rebuilt from the current TileMap on
			// first read.
			if (_arenaTiles == null)
				LoadArenaTiles();
			return _arenaTiles;
		}
	}

	/// <summary>
	/// Returns the first unit with this UID, or null.
	/// </summary>
	public UnitBe GetUnit(int UID)
	{
		for (int i = 0; i < Units.Count; ++i)
		{
			if (Units[i].UID == UID)
				return Units[i];
		}

		return null;
	}

	public UnitBe GetUnit(TilePosition pos)
	{
		UnitBe res = null;

		if (pos == null) return null;

		for (int i = 0; i < Units.Count; ++i)
		{
			// Dead units (HP 0 or less) are skipped, so only a living unit is found on a tile.
			if (Units[i].CurrentHP > 0 && Units[i].Position.Equals(pos))
			{
				res = Units[i];
				break;
			}
		}
		return res;
	}

    public UnitBe GetShadowUnit(TilePosition pos)
    {
        UnitBe res = null;

        if (pos == null) return null;

        for (int i = 0; i < Units.Count; ++i)
        {
            // Matches the position of the displayed shadow, not the unit's own.
            if (Units[i].CurrentHP > 0 && Units[i].Shadow.IsDisplayed && Units[i].Shadow.Position.Equals(pos))
            {
                res = Units[i];
                break;
            }
        }
        return res;
    }


	public TileBe GetTile(int x, int y)
	{
		TileBe res = null;
		// Scans the whole flattened list, so each call costs up to width × height comparisons;
		// returns null when no tile matches.
		for (int i = 0; i < ArenaTiles.Count; ++i)
		{
			if (ArenaTiles[i].Position.Equals(x, y))
			{
				res = ArenaTiles[i];
				break;
			}
		}
		return res;
	}

	public TileBe GetTile(TilePosition pos)
	{
		TileBe res = null;
		for (int i = 0; i < ArenaTiles.Count; ++i)
		{
			if (ArenaTiles[i].Position.Equals(pos))
			{
				res = ArenaTiles[i];
				break;
			}
		}
		return res;
	}

    protected override void Init()
    {
        Events.Instance.AddListener<OnAllUnitCreatedEvent>(HandleAllUnitsCreated);
        Events.Instance.AddListener<OnMapFinishedEvent>(HandleMapFinished);
        Events.Instance.AddListener<OnSceneLoadedEvent>(HandleOnSceneLoaded);
        Events.Instance.AddListener<OnMapCreatorInitEvent>(HandleOnMapCreatorInit);
        Events.Instance.AddListener<OnInitializeGameEvent>(HandleOnInitializeGameEvent);

		// Default match setup: two local players and one bot.
		PlayersConfig.CreateMatch(new PlayerConfig[] { new LocalPlayerConfig(), new LocalPlayerConfig(), new BotConfig() });
    }

    private void HandleOnInitializeGameEvent(OnInitializeGameEvent e)
    {
        Playing = true;
    }


	private void HandleOnMapCreatorInit(OnMapCreatorInitEvent e)
	{
		_arenaTiles = null;
	}

	private void HandleOnSceneLoaded(OnSceneLoadedEvent e)
	{
		_arenaTiles = null;
	}

    private void HandleAllUnitsCreated(OnAllUnitCreatedEvent e)
    {
        // A new list, so references to the old Units list keep the previous units.
        Units = new List<UnitBe>();
        for (int i = 0; i < Team.s_Teams.Length; ++i)
		{
			Team team = Team.s_Teams[i];

			for (int j = 0; j < team.Members.Count; ++j)
			{
				Units.Add(team.Members[j]);
			}
        }
    }

	private void LoadArenaTiles()
	{
		
		_arenaTiles = new List<TileBe>();
		TileBe[,] tileMap = MapCreator.TileMap;

		// Goes row by row over the first index, so a tile's list position is i × GetLength(1) + j.
		for (int i = 0; i < tileMap.GetLength(0); ++i)
		{
			for (int j = 0; j < tileMap.GetLength(1); ++j)
			{
				_arenaTiles.Add(tileMap[i, j]);
			}
		}
	}

	private void HandleMapFinished(OnMapFinishedEvent e)
	{
        LoadArenaTiles();
    }

	/// <summary>
	/// Checks +x, +y, -x, -y in that order, within the map bounds; e.g. at (0,0) only (1,0) and
	/// (0,1) can be returned.
	/// </summary>
	public static List<TilePosition> FindAdjacentTileAct(TilePosition tile)
	{
		List<TilePosition> res = new List<TilePosition>();

		if (tile.x + 1 < MapCreator.TileMap.GetLength(0)) AddToList(ref res, tile.x + 1, tile.y);
		if (tile.y + 1 < MapCreator.TileMap.GetLength(1)) AddToList(ref res, tile.x, tile.y + 1);
		if (tile.x - 1 >= 0)                              AddToList(ref res, tile.x - 1, tile.y);
		if (tile.y - 1 >= 0)                              AddToList(ref res, tile.x, tile.y - 1);

		return res;
	}

	private static void AddToList(ref List<TilePosition> tiles, int x, int y)
	{
		TilePosition position = new TilePosition(x, y);
		// Only unoccupied or merc tiles count as reachable.
		if (MapCreator.TileMap[x, y].State == TileBe.EState.unoccupied || MapCreator.TileMap[x, y].State == TileBe.EState.merc)
    		tiles.Add(position);
	}

    public bool IsOnlineGame()
    {
        // True only when a manager is present and has a current room.
        return MonoSingleton<PhotonTurnbaseManager>.Instance != null && MonoSingleton<PhotonTurnbaseManager>.Instance.GetCurrentRoom() != null;
    }

	public void ClearArenaTiles()
	{
		_arenaTiles = null;
	}
}
