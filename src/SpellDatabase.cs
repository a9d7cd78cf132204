using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// Every spell of the game, indexed by spell id, read from Resources/SpellDatabase.xml.
/// </summary>
public class SpellDatabase : Singleton<SpellDatabase>
{
    public List<Spell> Spells = new List<Spell>();

    protected override void Init()
    {
        TextAsset txtAsset = Resources.Load("SpellDatabase", typeof(TextAsset)) as TextAsset;
        if (txtAsset == null)
        {
            Debug.LogError("No SpellDatabase in Resources/ folder !");
            return;
        }
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(txtAsset.text);
        foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
        {
            if (node.NodeType == XmlNodeType.Comment)
                continue;

            Spell spell = new Spell();
            spell.ID = CharacterDatabase.Int(node, "id");
            spell.IconID = CharacterDatabase.Int(node, "icon");
            spell.Type = (ESpellType)CharacterDatabase.Int(node, "type");
            spell.RadiusType = (Radius.EType)CharacterDatabase.Int(node, "radiusType");
            spell.Name = "£SPELL_" + spell.ID + "_NAME£";
            spell.Description = "$SPELL_" + spell.ID + "_DESC$";
            spell.AnimationDelay = Float(node, "animationDelay");

            foreach (XmlNode stepNode in XMLHelper.extractNodes(node, "step"))
            {
                spell.Steps.Add(new SpellStep()
                {
                    AttackType = (EAttackType)CharacterDatabase.Int(stepNode, "attackType"),
                    AOEType = (EAOEType)CharacterDatabase.Int(stepNode, "aoeType"),
                    Size = new Vector2(Float(stepNode, "sizeX"), Float(stepNode, "sizeY")),
                    Range = new Vector2(Float(stepNode, "rangeMin"), Float(stepNode, "rangeMax")),
                    TargetType = (ETarget)CharacterDatabase.Int(stepNode, "target")
                });
            }

            foreach (XmlNode effectNode in XMLHelper.extractNodes(node, "effect"))
            {
                Effect e = new Effect();
                e.ID = CharacterDatabase.Int(effectNode, "id");
                e.Type = (EEffectType)CharacterDatabase.Int(effectNode, "type");
                e.Value = CharacterDatabase.Int(effectNode, "value");
                e.MidTurns = CharacterDatabase.Int(effectNode, "midTurns");
                e.Target = (ETarget)CharacterDatabase.Int(effectNode, "target");
                e.IconID = CharacterDatabase.Int(effectNode, "icon");
                e.Unique = effectNode.Attributes.GetNamedItem("unique") != null && effectNode.Attributes.GetNamedItem("unique").Value == "true";
                e.Name = spell.Name;
                e.Description = spell.Description;
                e.ParentEffectList = spell.Effects;
                spell.Effects.Add(e);
            }

            // The list is indexed by id, so missing ids are left as null entries.
            while (Spells.Count <= spell.ID)
                Spells.Add(null);
            Spells[spell.ID] = spell;
        }
    }

    private static float Float(XmlNode node, string name)
    {
        XmlNode attribute = node.Attributes.GetNamedItem(name);
        return attribute == null ? 0f : float.Parse(attribute.Value, CultureInfo.InvariantCulture);
    }
}
