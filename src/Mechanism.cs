/*
 * A unit type that keeps the mechanism objects it controls, keyed by tile position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mechanism : UnitBe {

	public Dictionary<TilePosition, MechanismObject> RelatedObjects = new Dictionary<TilePosition, MechanismObject>();

	public override void Init( CharacterInfo infos = null) {
		base.Init ( infos );
	}
}
