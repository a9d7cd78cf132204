/*
 * Lava that hurts units with a copy of its HP effect. A unit that ends a move on the active tile
 * is hit at once and remembered. EndTurn switches TeamTurn before raising the finished event, so
 * the turn-end check fires when that unit's own team is about to play. If it is still on the tile
 * then, it is hit again after 1.5 seconds.
 */
using UnityEngine;

public class LavaTileMechanism : MechanismObject {

	private UnitBe _lastTarget;

	[SerializeField]
	Effect _effect = new Effect(){ AppliedBy = null , Type = EEffectType.HPMod , Target = ETarget.Any , MidTurns = 0 , Value = -1 };

	private void Awake() {
		Events.Instance.AddListener<OnUnitHasMovedEvent> ( HandleOnUnitHasMoved );
		Events.Instance.AddListener<OnTeamHasFinishedTurnEvent> ( HandleOnTeamHasFinishedTurn );
	}

	private void OnDestroy() {
		Events.Instance.RemoveListener<OnUnitHasMovedEvent> ( HandleOnUnitHasMoved );
		Events.Instance.RemoveListener<OnTeamHasFinishedTurnEvent> ( HandleOnTeamHasFinishedTurn );
	}

	private void HandleOnTeamHasFinishedTurn( OnTeamHasFinishedTurnEvent e ) {
		if( _lastTarget != null && _lastTarget.Position.Equals( Position ) && _lastTarget.TeamID == Singleton<TurnbaseGameLogic>.Instance.TeamTurn ) {
			// Invoke looks the method up by name, so ApplyEffect must keep this exact name;
			// position and Active are checked again when the delay ends.
			Invoke ( "ApplyEffect" , 1.5F );
		}
	}

	void ApplyEffect () {
		// Only a unit still standing on the lava when the delay ends is hurt.
		if( Active && _lastTarget != null && _lastTarget.Position.Equals( Position ) ) {
			Effect newEffect = _effect.Clone();
			_lastTarget.State.AddEffect( newEffect );
		}
	}

	private void HandleOnUnitHasMoved( OnUnitHasMovedEvent e ) {
		if( e.Unit != null && e.Unit.Position.Equals(Position) && Active ) {
			Effect newEffect = _effect.Clone();
			e.Unit.State.AddEffect( newEffect );
			// Overwritten on each qualifying move, so only the latest unit to stop here is tracked
			// for the turn-end hit.
			_lastTarget = e.Unit;
		}
	}
}
