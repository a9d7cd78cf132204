/*
 * Flips its tile between empty and unoccupied, then runs the base toggle; in state merc nothing
 * happens at all.
 */
using UnityEngine;

public class BridgeMechanism : MechanismObject {

	public override void Trigger() {
		if (_tile.State == TileBe.EState.merc) {
			return;
		}

		if (_tile.State == TileBe.EState.empty) {
			_tile.State = TileBe.EState.unoccupied;
		} else if (_tile.State == TileBe.EState.unoccupied) {
			_tile.State = TileBe.EState.empty;
		}
		base.Trigger ();
	}
}
