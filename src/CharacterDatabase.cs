using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Every playable character and every unit skin, reached through obj. The characters are read
/// from Resources/CharacterDatabase.xml when the object awakes; the skins are set in the scene.
/// </summary>
public class CharacterDatabase : MonoBehaviour
{
    public static CharacterDatabase obj;

    public List<UnitSkin> characterSkins = new List<UnitSkin>();
    public Dictionary<int, CharacterInfo> characters = new Dictionary<int, CharacterInfo>();

    private void Awake()
    {
        obj = this;
        LoadFromXML();
    }

    private void OnDestroy()
    {
        if (obj == this)
            obj = null;
    }

    private void LoadFromXML()
    {
        characters.Clear();
        XmlElement root = XmlResource.Load("CharacterDatabase");
        if (root == null)
            return;
        foreach (XmlNode node in root.ChildNodes)
        {
            if (node.NodeType == XmlNodeType.Comment)
                continue;

            CharacterInfo info = new CharacterInfo();
            info.id = XmlResource.Int(node, "id");
            // Texts are localization keys built from the id, as for items.
            info.name = "£CHARACTER_" + info.id + "_NAME£";
            info.description = "$CHARACTER_" + info.id + "_DESC$";
            info.attackType = (UnitBe.EAttackFXType)XmlResource.Int(node, "attackType");
            info.stats.classFlags = (CharacterStats.Class)XmlResource.Int(node, "classes");
            info.stats.power = XmlResource.Int(node, "power");
            info.stats.life = XmlResource.Int(node, "life");
            info.stats.speed = XmlResource.Int(node, "speed");
            info.stats.resistance = XmlResource.Int(node, "resistance");
            foreach (XmlNode abilityNode in XMLHelper.extractNodes(node, "ability"))
            {
                int spellID = XmlResource.Int(abilityNode, "id");
                Ability ability = new Ability() { SelectedID = spellID };
                ability.AvailableIDs.Add(spellID);
                info.abilities.Add(ability);
            }
            characters[info.id] = info;
        }
    }
}
