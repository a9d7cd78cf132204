using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every playable character and every unit skin, reached through obj.
/// </summary>
public class CharacterDatabase : MonoBehaviour
{
    public static CharacterDatabase obj;

    public List<UnitSkin> characterSkins = new List<UnitSkin>();
    public Dictionary<int, CharacterInfo> characters = new Dictionary<int, CharacterInfo>();
}
