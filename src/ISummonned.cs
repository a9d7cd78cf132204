/*
 * Contract for a summoned object that exposes its summoner, its kind and its tile, and is
 * initialized with optional effects.
 */
using UnityEngine;

public interface ISummonned
{
    ISummonner Master { get; }
    ESummonedType Type { get; }

    TilePosition Position { get; }

    void Init(ISummonner master, TilePosition pos, System.Collections.Generic.List<Effect> effects = null);
}

public enum ESummonedType
{
	WaterDrop,
    WaterBlock,
}
