/*
 * One highlighted area on the grid. Create spawns a RadiusTile copy for each affected tile, places
 * it in isometric space and colours it by Type. For outline types it enables only the edges that
 * border tiles outside the area. Display, Hide and Delete then act on the spawned tiles, and
 * Contains tests membership against AffectedTiles.
 */
using System.Collections.Generic;

using UnityEngine;

public class Radius
{
	public EType        Type        = EType.Damage;

	public EShape       Shape       = EShape.Diamond;

	public bool         Displayed       = false;
	public bool         Removed         = false;

	public List<TilePosition>        AffectedTiles   = null;

	public RadiusTile           RadiusTile = null;

	public List<RadiusTile> RadiusTiles = new List<RadiusTile>();

	public void Create( List<TilePosition> affectedTiles , TilePosition center, Transform parent ) {
		
		// Tiles already set in AffectedTiles win over the argument. The argument is used only when
		// none were set, and Create does nothing if both are null.
		if( AffectedTiles == null ) {
			if( affectedTiles == null ) {
				return;
			}
			AffectedTiles = affectedTiles;
		}

		Displayed = true;

		for (int i = 0; i < AffectedTiles.Count; i++)
		{
            // VERY IMPORTANT: RadiusTile must have layer unchanged otherwise all fading out system will fail
			Vector3 firstTileBottomLeft = MonoSingleton<MapCreator> . Instance.firstTileBottomLeft;
			// Screen x grows with both grid coordinates and y with x minus y, which gives a
			// diamond layout. For example, tile (2,1) sits 3 XOffset right of and 1 YOffset above
			// the first tile. Z is the same for every tile.
			RadiusTile radiusTile = Object.Instantiate (RadiusTile, new Vector3 (
				firstTileBottomLeft.x + TileBe.XOffset * AffectedTiles [i].y + TileBe.XOffset * AffectedTiles [i].x,
				firstTileBottomLeft.y - TileBe.YOffset * AffectedTiles [i].y + TileBe.YOffset * AffectedTiles [i].x,
				( MapCreator.TileMap . GetLength ( 0 ) + 1 ) * TilePosition.LayerNumber),
				Quaternion.identity);

			radiusTile.transform.SetParent (parent);

			radiusTile.Type = Type;

			SpriteRenderer sr = radiusTile.GetComponent<SpriteRenderer> ();

			radiusTile.SetTile( AffectedTiles [i] );
			sr.sortingLayerName = "Tiles";
			Color fillColor = Color.white;

			switch ( Type ) {
				case EType.Damage:
					fillColor = new Color ( 0.99f, 0.39f, 0.03f, 0.4f );
					radiusTile.changeEdgeColor ( new Color ( 1f, 0.8f, 0f,1 ) );
					sr.sortingOrder = 3;
					break;
				case EType.Heal:
					fillColor = new Color ( 0, 0.88f, 0.73f, 0.25f );
					radiusTile.changeEdgeColor ( Color.cyan );
					sr.sortingOrder = 3;
					break;
				case EType.Move:
						fillColor = new Color ( 0.04f , 0.85f , 0.0f , 0.35f );
						radiusTile.changeEdgeColor ( new Color ( 0, 1f, 0f, 1) );
						sr.sortingOrder = 3;
					break;
				case EType.FadedMove:
						fillColor = new Color ( 1f , 0 , 1f , 0.15F);
						sr.sortingOrder = 3;
					break;
				case EType.BlueSpawn:
					fillColor = Team.GetTeam ( ETeam.Blue ).color;
					sr.sortingOrder = 3;
					break;
				case EType.RedSpawn:
					fillColor = Team.GetTeam ( ETeam.Red ).color;
					sr.sortingOrder = 3;
					break;
			}

			bool hidden = false;

			// When the current player isn't local, damage, heal and move areas are made fully
			// transparent and skip edges and sight shading; faded move and spawn colours stay as
			// they are.
			if( Singleton<Game>.Instance.PlayersConfig.GetCurrentPlayer().Type != EPlayerConfigType.Local ){ 
				switch ( Type ) {
					case EType.Damage:
					case EType.Heal:
					case EType.Move:
						hidden = true;
						fillColor.a = 0;
						break;
				}
			}

			sr.color = fillColor;

			// A neighbour missing from AffectedTiles means this tile lies on the area's border on
			// that side, so that edge is drawn; a lone tile gets all four edges.
			if (Type != EType.FadedMove && Type != EType.BlueSpawn && Type != EType.RedSpawn && !hidden) {
				bool left = AffectedTiles.Find ( delegate ( TilePosition tmp ) {
					return tmp.x == radiusTile.Tile.Position.x && tmp.y == radiusTile.Tile.Position.y - 1;
				} ) == null;
				bool right = AffectedTiles.Find ( delegate ( TilePosition tmp ) {
					return tmp.x == radiusTile.Tile.Position.x && tmp.y == radiusTile.Tile.Position.y + 1;
				} ) == null;
				bool up = AffectedTiles.Find ( delegate ( TilePosition tmp ) {
					return tmp.y == radiusTile.Tile.Position.y && tmp.x == radiusTile.Tile.Position.x + 1;
				} ) == null;
				bool down = AffectedTiles.Find ( delegate ( TilePosition tmp ) {
					return tmp.y == radiusTile.Tile.Position.y && tmp.x == radiusTile.Tile.Position.x - 1;
				} ) == null;

				radiusTile.Hl_Up.enabled = up;
				radiusTile.Hl_Right.enabled = right;
				radiusTile.Hl_Down.enabled = down;
				radiusTile.Hl_Left.enabled = left;

				// Tiles out of sight from the center are shaded black at quarter alpha. This is
				// skipped for move areas and when no center is given.
				if ( Type != EType.Move && center != null && !Singleton<Game>.Instance.GetTile ( center ).IsInSight( radiusTile.Tile.Position) ) {
					Color newColor = Color.black;
					newColor.a = 0.25F;
					sr.color = newColor;
				}
			}
			RadiusTiles.Add(radiusTile);
		}
	}

	/// <summary>
	/// Requires AffectedTiles to be set; matching uses Equals, so it compares by whatever equality
	/// TilePosition defines.
	/// </summary>
	public bool Contains( TilePosition tilePos ) {
		foreach ( TilePosition p in AffectedTiles ) {
			if( p.Equals ( tilePos ) ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Destroyed tiles stay in RadiusTiles; Removed flags the radius as deleted for callers, while
	/// Displayed is left unchanged.
	/// </summary>
	public void Delete() {
		foreach ( RadiusTile rt in RadiusTiles ) {
			if ( rt != null ) {
				Object.Destroy ( rt.gameObject );
			}
		}
		Removed = true;
	}

	public void Display() {
		foreach ( RadiusTile rt in RadiusTiles ) {
			if ( rt != null ) {
				rt.gameObject.SetActive ( true );
			}
		}
		Displayed = true;
	}
	public void Hide() {
		foreach ( RadiusTile rt in RadiusTiles ) {
			if ( rt != null ) {
				rt.gameObject.SetActive ( false );
			}
		}
		Displayed = false;
	}

	public enum EShape {
		Diamond
	}

	public enum EType {
			Damage,
			Heal,
			Move,
			FadedMove,
		BlueSpawn,
		RedSpawn
	}
}
