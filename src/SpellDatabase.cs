using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every spell of the game, indexed by spell id.
/// </summary>
public class SpellDatabase : Singleton<SpellDatabase>
{
    public List<Spell> Spells = new List<Spell>();
}
