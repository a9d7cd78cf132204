using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A playable character as the roster shows it. Kept in the global namespace, where it takes
/// precedence over UnityEngine.CharacterInfo.
/// </summary>
[System.Serializable]
public class CharacterInfo
{
    public int id;
    public string name;
    public string description;
    public Sprite portrait;
    public Sprite illustration;
    public UnitBe.EAttackFXType attackType;
    public CharacterStats stats = new CharacterStats();
    public List<Ability> abilities = new List<Ability>();
}
