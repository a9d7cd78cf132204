/*
 * Builds the spell list the first time the singleton is reached, reading each non-comment child of
 * the XML root into a Spell. Each spell gets its steps and effects from its step and effect child
 * nodes. Effects copy the spell's name and description and hold a reference to the spell's own
 * effect list. Spells are stored at the index of their id.
 */
using System.Collections.Generic;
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
        XmlElement root = XmlResource.Load("SpellDatabase");
        // Without the resource the list stays empty.
        if (root == null)
            return;
        foreach (XmlNode node in root.ChildNodes)
        {
            if (node.NodeType == XmlNodeType.Comment)
                continue;

            Spell spell = new Spell();
            spell.ID = XmlResource.Int(node, "id");
            spell.IconID = XmlResource.Int(node, "icon");
            spell.Type = (ESpellType)XmlResource.Int(node, "type");
            spell.RadiusType = (Radius.EType)XmlResource.Int(node, "radiusType");
            // Both strings come from the id alone; id 7 gives £SPELL_7_NAME£ and $SPELL_7_DESC$.
            spell.Name = "£SPELL_" + spell.ID + "_NAME£";
            spell.Description = "$SPELL_" + spell.ID + "_DESC$";
            spell.AnimationDelay = XmlResource.Float(node, "animationDelay");

            foreach (XmlNode stepNode in XMLHelper.extractNodes(node, "step"))
            {
                spell.Steps.Add(new SpellStep()
                {
                    AttackType = (EAttackType)XmlResource.Int(stepNode, "attackType"),
                    AOEType = (EAOEType)XmlResource.Int(stepNode, "aoeType"),
                    Size = new Vector2(XmlResource.Float(stepNode, "sizeX"), XmlResource.Float(stepNode, "sizeY")),
                    Range = new Vector2(XmlResource.Float(stepNode, "rangeMin"), XmlResource.Float(stepNode, "rangeMax")),
                    TargetType = (ETarget)XmlResource.Int(stepNode, "target")
                });
            }

            foreach (XmlNode effectNode in XMLHelper.extractNodes(node, "effect"))
            {
                Effect e = new Effect();
                e.ID = XmlResource.Int(effectNode, "id");
                e.Type = (EEffectType)XmlResource.Int(effectNode, "type");
                e.Value = XmlResource.Int(effectNode, "value");
                e.MidTurns = XmlResource.Int(effectNode, "midTurns");
                e.Target = (ETarget)XmlResource.Int(effectNode, "target");
                e.IconID = XmlResource.Int(effectNode, "icon");
                // Unique is true only when the attribute is present and exactly "true"; any other
                // value gives false.
                e.Unique = effectNode.Attributes.GetNamedItem("unique") != null && effectNode.Attributes.GetNamedItem("unique").Value == "true";
                e.Name = spell.Name;
                e.Description = spell.Description;
                // Every effect of a spell shares this one list with its sibling effects.
                e.ParentEffectList = spell.Effects;
                spell.Effects.Add(e);
            }

            // The list is indexed by id, so missing ids are left as null entries.
            while (Spells.Count <= spell.ID)
                Spells.Add(null);
            // With 3 entries and id 5, entries 3 to 5 are added as null and entry 5 is then set; a
            // repeated id replaces the earlier spell.
            Spells[spell.ID] = spell;
        }
    }
}
