/*
 * Maps each area-of-effect kind to a shape object that computes the affected tiles. GetTiles
 * dispatches on the kind and returns a new empty set for any kind without an entry.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AOETiles
{
	private static readonly Dictionary<EAOEType, AOEType> _aoeType;

	static AOETiles() {
		_aoeType = new Dictionary<EAOEType, AOEType> { 
			{ EAOEType.Single, new Cross() },
			{ EAOEType.Cross, new Cross() },
			{ EAOEType.Line, new Line() },
		};
	}

	public static HashSet<TilePosition> GetTiles(TilePosition origin, TilePosition target, EAOEType aoeType, Vector2 range) {
		if(_aoeType.ContainsKey(aoeType)) {
			return _aoeType[aoeType].GetTiles(origin, target, range);
		}

		return new HashSet<TilePosition>();
	}
}
