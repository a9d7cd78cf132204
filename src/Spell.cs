/*
 * Serializable spell definition: display text, animation timings, a damage modifier, ordered steps
 * and the effects it carries. Clone builds new step and effect lists filled with clones of the
 * source's items, and IsUsable holds only for targeted spells.
 */
using System.Collections.Generic;

[System.Serializable]
public class Spell : ITooltipData
{
    public int ID = 0;                
    public int IconID = 0;
    public ESpellType Type;
    public Radius.EType RadiusType;
    public string Name;
    public string Description;
    public string Lore;
    public float AnimationDelay;
    public float AnimationEndDelay = 0f;

    public List<SpellStep> Steps = new List<SpellStep>();
    public List<Effect> Effects = new List<Effect>();

    public float DamageModifier;

    public EAttackType AttackType
    {
        // The first step's attack type stands for the whole spell; with no steps the list indexer
        // throws.
        get { return Steps[0].AttackType; }
    }

    public Spell Clone()
    {
        Spell spell = new Spell();
        spell.ID = this.ID;
        spell.IconID = this.IconID;
        spell.Name = this.Name;
        spell.Description = this.Description;
        spell.Lore = this.Lore;
        spell.AnimationDelay = this.AnimationDelay;
        spell.AnimationEndDelay = this.AnimationEndDelay;
        spell.DamageModifier = this.DamageModifier;
        spell.Type = this.Type;
        spell.RadiusType = this.RadiusType;

        spell.Effects = new List<Effect>();
        // Each cloned effect's ParentEffectList is pointed at the new spell's Effects list, so the
        // effects of one clone share that list rather than the source's.
        this.Effects.ForEach(effect => {
            Effect clone = effect.Clone();
            clone.ParentEffectList = spell.Effects;
            spell.Effects.Add(clone);
        });

        spell.Steps = new List<SpellStep>();
        this.Steps.ForEach(step => spell.Steps.Add(step.Clone()));

        return spell;
    }

    public bool IsUsable()
    {
        return this.Type == ESpellType.TargetedSpell;
    }

}
