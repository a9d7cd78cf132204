/*
 * Handles one highlighted tile of a radius: it forwards mouse enter and exit to any unit on its
 * board tile and shows hover feedback. During a unit action, hovering lights the current step's
 * area of effect and marks units there that are valid targets; during moves or deployment it
 * lights just its own tile. Hover also starts and ends on unit hover events at its position, and
 * HideMouseHover undoes whatever was shown, including on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadiusTile : MonoBehaviour
{
	private TileBe _Tile;

	public Radius.EType Type;

	/// <summary>
	/// Tiles lit by the last attack hover, or null; HideMouseHover uses null to tell an attack
	/// hover from a move hover.
	/// </summary>
	private HashSet<TilePosition> _targeted;

	public TileBe Tile {
		get {
			return _Tile;
		}
		set {
			_Tile = value;
		}
	}

	public void SetTile (TilePosition pos) {
		_Tile = Singleton<Game>.Instance.GetTile(pos);
	}

	public SpriteRenderer Hl_Up;
	public SpriteRenderer Hl_Right;
	public SpriteRenderer Hl_Down;
	public SpriteRenderer Hl_Left;

	public void Start() {
		transform.GetChild(0).gameObject.SetActive(false);
	}

	private void OnEnable () {
		Events.Instance.AddListener<OnUnitMouseHoverEnterEvent>(HandleOnUnitMouseHoverEnterEvent);
		Events.Instance.AddListener<OnUnitMouseHoverExitEvent>(HandleOnUnitMouseHoverExitEvent);
	}

	private void OnDisable () {
		Events.Instance.RemoveListener<OnUnitMouseHoverEnterEvent>(HandleOnUnitMouseHoverEnterEvent);
		Events.Instance.RemoveListener<OnUnitMouseHoverExitEvent>(HandleOnUnitMouseHoverExitEvent);
	}

	/// <summary>
	/// Tile must be set, via SetTile or the property, before mouse or hover events reach this tile.
	/// </summary>
	void OnMouseEnter () {
        UnitBe unit = Singleton<Game>.Instance.GetUnit(Tile.Position);
        if (unit != null)
        {
            // DontRequireReceiver keeps the broadcast quiet when the unit has no matching handler.
            unit.BroadcastMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        }
        ShowMouseHover ();
	}

	void OnMouseExit () {
        UnitBe unit = Singleton<Game>.Instance.GetUnit(Tile.Position);
        if (unit != null)
        {
            unit.BroadcastMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
        }
        HideMouseHover ();
	}

	private void HandleOnUnitMouseHoverEnterEvent (OnUnitMouseHoverEnterEvent e) {
		if (e.Unit != null && e.Unit.Position.Equals(Tile.Position)) {
			ShowMouseHover ();
		}
	}

	private void HandleOnUnitMouseHoverExitEvent (OnUnitMouseHoverExitEvent e) {
		if (e.Unit != null && e.Unit.Position.Equals(Tile.Position)) {
			HideMouseHover ();
		}
	}

	private void ShowMouseHover() {
		ActionManager am = Singleton<TurnbaseGameLogic>.Instance.ActionManager;
		if (am.Action == ActionManager.EAction.UnitAction) {
			// ActionStep counts from 1, so ActionStep 1 reads Steps[0].
			SpellStep step = am.CurrentSpell.Steps[am.ActionStep-1];
			// With the shadow displayed, the area and the line-of-sight checks start from the
			// shadow's position instead of the unit's.
			TilePosition basePos = am.UnitSelected.Shadow.IsDisplayed ? am.UnitSelected.Shadow.Position : am.UnitSelected.Position;
			TilePosition dest = am.UnitSelected.GetAOEBasePos(Tile.Position);
			
			_targeted = AOETiles.GetTiles(basePos, dest, step.AOEType, step.Size);
			foreach (TilePosition pos in _targeted) {
				TileBe t = Singleton<Game>.Instance.GetTile(pos);
				if (t.State != TileBe.EState.obstacle && t.State != TileBe.EState.empty) {
					t.AttackMouseHoverFeedBack.SetActive(true);
				}

				UnitBe target = Singleton<Game>.Instance.GetUnit(pos);
				// Only units the selected unit can validly target by line of sight from the same
				// base position are marked, as an enemy or as an ally by team.
				if (target != null && Singleton<LineSightManager>.Instance.IsValidTarget(basePos, target.Position, step.TargetType)) {
					target.universalAnimator.SetBool(target.TeamID != am.UnitSelected.TeamID ? "TargetedEnemy" : "TargetedAlly", true);
				}
			}
		}else            if (am.Action == ActionManager.EAction.UnitMove || am.Action == ActionManager.EAction.UnitMoveConfirm || (Singleton<TurnbaseGameLogic>.Instance.GameState == TurnbaseGameLogic.EGameState.Deploying
                && am.UnitSelected != null && am.UnitSelected.TeamID == (Type == Radius.EType.BlueSpawn ? ETeam.Blue : ETeam.Red))) {
             // Move feedback shows while moving or confirming a move, or while deploying when the
             // selected unit's team matches this tile's side: BlueSpawn tiles take Blue, every
             // other type takes Red.
             Singleton<Game>.Instance.GetTile(Tile.Position).MoveMouseHoverFeedBack.SetActive(true);
        }
	}

	private void HideMouseHover() {
		// Both target flags are cleared on each unit in the area, whichever was set; without an
		// attack hover only this tile's move highlight is turned off.
		if (_targeted != null) {
			foreach (TilePosition pos in _targeted) {
				Singleton<Game>.Instance.GetTile(pos).AttackMouseHoverFeedBack.SetActive(false);

				UnitBe target = Singleton<Game>.Instance.GetUnit(pos);
				if (target != null) {
					target.universalAnimator.SetBool("TargetedEnemy", false);
					target.universalAnimator.SetBool("TargetedAlly", false);
				}
			}
			_targeted = null;
		}else if (Tile != null) {
			Tile.MoveMouseHoverFeedBack.SetActive(false);
		}
	}

	void OnDestroy() {
		HideMouseHover();
	}

    public void changeEdgeColor(Color color)
    {
        Hl_Up.color = color;
        Hl_Right.color = color;
        Hl_Down.color = color;
        Hl_Left.color = color;
    }
}
