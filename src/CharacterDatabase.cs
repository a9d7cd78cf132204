using System;
using System.Collections.Generic;
using System.Globalization;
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
        TextAsset txtAsset = Resources.Load("CharacterDatabase", typeof(TextAsset)) as TextAsset;
        if (txtAsset == null)
        {
            Debug.LogError("No CharacterDatabase in Resources/ folder !");
            return;
        }
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(txtAsset.text);
        foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
        {
            if (node.NodeType == XmlNodeType.Comment)
                continue;

            CharacterInfo info = new CharacterInfo();
            info.id = Int(node, "id");
            // Texts are localization keys built from the id, as for items.
            info.name = "£CHARACTER_" + info.id + "_NAME£";
            info.description = "$CHARACTER_" + info.id + "_DESC$";
            info.attackType = (UnitBe.EAttackFXType)Int(node, "attackType");
            info.stats.classFlags = (CharacterStats.Class)Int(node, "classes");
            info.stats.power = Int(node, "power");
            info.stats.life = Int(node, "life");
            info.stats.speed = Int(node, "speed");
            info.stats.resistance = Int(node, "resistance");
            foreach (XmlNode abilityNode in XMLHelper.extractNodes(node, "ability"))
            {
                int spellID = Int(abilityNode, "id");
                Ability ability = new Ability() { SelectedID = spellID };
                ability.AvailableIDs.Add(spellID);
                info.abilities.Add(ability);
            }
            characters[info.id] = info;
        }
    }

    /// <summary>
    /// The integer attribute, 0 when it is missing.
    /// </summary>
    public static int Int(XmlNode node, string name)
    {
        XmlNode attribute = node.Attributes.GetNamedItem(name);
        return attribute == null ? 0 : Int32.Parse(attribute.Value, CultureInfo.InvariantCulture);
    }
}
