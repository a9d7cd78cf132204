/*
 * Manages the radius overlays drawn on the board and redraws or removes them as turn events
 * arrive, listening only while enabled. Move-charge gains, speed changes and moves redraw the
 * selected unit's movement radius; a starting unit action removes movement radii; turn ends, a
 * closed action panel or reselection clear everything. AddRadius deletes radii of the same type
 * before creating, displaying and recording the new one in the shared RadiusList. While deploying,
 * every hide and clear call does nothing except ForceClear.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadiusManager : MonoSingleton<RadiusManager>
{
	[SerializeField]
	// Parent game object for all radius tiles
	private Transform _radiusParent;

	// Prefab of radius tile
	public RadiusTile RadiusTilePrefab;

	// Last radius added to the list
	public Radius LastRadius;

	/// <summary>
	/// Clear(type) nulls deleted entries instead of removing them, so the list can hold nulls; each
	/// loop here skips them, and only ForceClear empties the list.
	/// </summary>
	public List<Radius> RadiusList = new List<Radius> ();

	private void OnEnable ()
	{
		Events.Instance.AddListener<OnUnitSelectedEvent> (activeUnitSelected);
		Events.Instance.AddListener<OnUnitHasMovedEvent> (HandleOnActiveUnitMoved);
		Events.Instance.AddListener<OnActiveUnitHasActedEvent> (HandleOnActiveUnitActed);
		Events.Instance.AddListener<OnUnitTurnFinishedEvent> (activeUnitTurnFinished);
		Events.Instance.AddListener<OnActionPanelOffEvent> (ActionPanelOff);
		Events.Instance.AddListener<OnTeamHasFinishedTurnEvent> (teamHasFinishedTurn);
		Events.Instance.AddListener<ActionStateChangedEvent> (HandleActionStateChanged);
		Events.Instance.AddListener<OnMoveChargeGainEvent> (HandleOnMoveChargeGain);
		Events.Instance.AddListener<OnSpeedChangedEvent> (HandleOnSpeedChanged);
	}

	private void OnDisable ()
	{
		Events.Instance.RemoveListener<OnUnitSelectedEvent> (activeUnitSelected);
		Events.Instance.RemoveListener<OnUnitHasMovedEvent> (HandleOnActiveUnitMoved);
		Events.Instance.RemoveListener<OnActiveUnitHasActedEvent> (HandleOnActiveUnitActed);
		Events.Instance.RemoveListener<OnUnitTurnFinishedEvent> (activeUnitTurnFinished);
		Events.Instance.RemoveListener<OnActionPanelOffEvent> (ActionPanelOff);
		Events.Instance.RemoveListener<OnTeamHasFinishedTurnEvent> (teamHasFinishedTurn);
		Events.Instance.RemoveListener<ActionStateChangedEvent> (HandleActionStateChanged);
		Events.Instance.RemoveListener<OnMoveChargeGainEvent> (HandleOnMoveChargeGain);
		Events.Instance.RemoveListener<OnSpeedChangedEvent> (HandleOnSpeedChanged);
	}

	private void HandleOnSpeedChanged (OnSpeedChangedEvent e)
	{
		// Acts only when nothing is selected or the changed unit is the selected one;
		// ShowMovementRadius then draws only if that unit is the selected one after SelectUnit.
		if (Singleton<TurnbaseGameLogic>.Instance.ActionManager.UnitSelected == null ||
		    Singleton<TurnbaseGameLogic>.Instance.ActionManager.UnitSelected == e.Unit) {
			Singleton<TurnbaseGameLogic>.Instance.ActionManager.SelectUnit (e.Unit);
			ShowMovementRadius (e.Unit);
		}
	}

	private void HandleOnMoveChargeGain (OnMoveChargeGainEvent e)
	{
		if (Singleton<TurnbaseGameLogic>.Instance.ActionManager.UnitSelected == null ||
		    Singleton<TurnbaseGameLogic>.Instance.ActionManager.UnitSelected == e.Unit) {
			Singleton<TurnbaseGameLogic>.Instance.ActionManager.SelectUnit (e.Unit);
			ShowMovementRadius (e.Unit);
		}
	}

	private void HandleActionStateChanged (ActionStateChangedEvent e)
	{
		if (e.Action == ActionManager.EAction.UnitAction) {
			Clear (Radius.EType.Move);
			Clear (Radius.EType.FadedMove);
		}
	}

	private void teamHasFinishedTurn (OnTeamHasFinishedTurnEvent e)
	{
		Clear ();
	}

	private void activeUnitTurnFinished (OnUnitTurnFinishedEvent e)
	{
		Clear ();
	}

	private void ActionPanelOff (OnActionPanelOffEvent e)
	{
		Clear ();
	}

	private void HandleOnActiveUnitActed (OnActiveUnitHasActedEvent e)
	{
		if (e.Unit == Singleton<TurnbaseGameLogic>.Instance.ActionManager.UnitSelected) {
			// The selected unit keeps its radii while it can still both move and act; losing
			// either clears every radius, not only movement ones.
			if (!e.Unit.CanMove () || !e.Unit.CanAct ()) {
				Clear ();
			}
		}
	}

	private void activeUnitSelected (OnUnitSelectedEvent e)
	{
		// Radius are shared, so if selected unit is the unit responsible for the radius
		if (e.Unit == Singleton<TurnbaseGameLogic>.Instance.ActionManager.UnitSelected) {
			Clear ();

		}
	}

	private void HandleOnActiveUnitMoved (OnUnitHasMovedEvent e)
	{
		ShowMovementRadius (e.Unit);
	}

	/// <summary>
	/// Shows the movement radius.
	/// </summary>
	/// <param name="unit">Unit.</param>
	private void ShowMovementRadius (UnitBe unit)
	{
		// Nothing is drawn for an unselected unit or during deployment. Otherwise Move radii are
		// hidden, then AddRadius deletes them and draws a fresh one; a unit that cannot move keeps
		// its old Move radii hidden but still listed.
		if (unit == Singleton<TurnbaseGameLogic>.Instance.ActionManager.UnitSelected) {
			if (Singleton<TurnbaseGameLogic>.Instance.GameState != TurnbaseGameLogic.EGameState.Deploying) {
				HideAll (Radius.EType.Move);
				// Only if the unit has some movement we show the movement radius
				if (unit.CanMove ()) {
					MonoSingleton<RadiusManager>.Instance.AddRadius (unit.GetMovingRadius (),
																	 unit.Position, Radius.EType.Move);
				}
			}
		}
	}

	public void HideAll ()
	{
		Debug.Log ("Hide");
		if (!CanHide ())
			return;
		
		foreach (Radius r in RadiusList) {
            if (r != null)
                r.Hide();
        }
	}

	/// <summary>
	/// Hides all of type.
	/// </summary>
	/// <param name="type">Type.</param>
	public void HideAll (Radius.EType type)
	{
		Debug.Log ("Hide");
		if (!CanHide ())
			return;

		foreach (Radius r in RadiusList) {
            if (r != null && r.Type == type)
                r.Hide();
        }
	}

	public Radius AddRadius (List<TilePosition> affectedTiles, TilePosition center, Radius.EType type = Radius.EType.Move)
	{
		// Outside deployment the same-type delete leaves the new radius as the only live one of
		// its type; during deployment Clear returns early and same-type radii accumulate. The new
		// radius uses the shared tile prefab and parent and becomes LastRadius.
		Radius radius = new Radius ();

		// We delete the previous radius
		Clear (type);

		radius.Type = type;
		radius.RadiusTile = RadiusTilePrefab;
		radius.Create (affectedTiles, center, _radiusParent);
		radius.Display ();

		// We save the last radius
		LastRadius = radius;
		RadiusList.Add (radius);

		return radius;
	}

	public bool CanHide ()
	{
		return Singleton<TurnbaseGameLogic>.Instance.GameState != TurnbaseGameLogic.EGameState.Deploying;
	}

	public void ForceClear ()
	{
		Debug.Log ("Clear");
		foreach (Radius r in RadiusList) {
            if(r != null)
			    r.Delete ();
		}
		RadiusList.Clear ();
	}

	public void Clear ()
	{
		if (!CanHide ())
			return;

		ForceClear ();
	}

	public void Clear (Radius.EType type)
	{
		if (!CanHide ())
			return;

		// Nulling instead of removing keeps indexes steady during the loop; the slots are never
		// reused, since AddRadius appends, and stay until ForceClear.
		for (int x = 0; x < RadiusList.Count; x++) {
			if (RadiusList[x]!= null && RadiusList [x].Type == type) {
				RadiusList [x].Delete ();
				RadiusList [x] = null;
			}
		}
	}

	public Radius GetLastRadius (Radius.EType type)
	{
		Radius lastRadius = null;
		// Keeps the last match of the full scan, so the most recently added live radius of that
		// type is returned, or null when none is left.
		foreach (Radius radius in RadiusList) {
			if (radius != null && radius.Type == type) {
				lastRadius = radius;
			}
		}

		return lastRadius;
	}
}
