/*
 * Holds one configurable effect that spells carry and apply to units: its kind, value, duration,
 * source and charge counters. ApplyTo and UnApplyTo hand the effect to EffectApplyer, which runs
 * the handler registered for its Type. Clone copies every field, Clone(appliedBy) then sets a new
 * source on that copy, and GainCharge raises the charge count and announces it through an event.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Effect
{
    public int ID;
    public string Name;
    /// <summary>
    /// Type of effect applied
    /// </summary>
    public EEffectType Type;
    /// <summary>
    /// The type of the source
    /// </summary>
    public EEffectType FamilyType = EEffectType.Custom;
    public ETarget Target; // Self, Enemy or Allie
    public int MidTurns;
    public int Value;                          // Damage to take/ Heal amount
    [System.NonSerialized] [HideInInspector]
    public UnitBe AppliedBy;
    public bool Unique;
    public bool UserUnique;
    public string Description;
    public int IconID;
    public int FXID = -1;
    public EChargeType ChargeType;
    public int ChargeTypeValue;
    public int Charges = -1;
    public int MaxCharges = -1;
    public EEffectApplyType ApplyType;
    public bool ShowStacks;
    public EEffectColor EffectColor;

    /// <summary>
    /// Not serialized. Clone hands over the same list reference, so a clone shares its source's
    /// list until Spell.Clone points it at the new spell's effects; HPMod passes it to Heal.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public List<Effect> ParentEffectList = new List<Effect>();

    public static int MaxStacks = 9;

    public Effect Clone()
    {
        return new Effect
        {
            ID = ID,
            FXID = FXID,
            IconID = IconID,
            Type = Type,
            FamilyType = FamilyType,
            Target = Target,
            MidTurns = MidTurns,
            Value = Value,
            AppliedBy = AppliedBy,
            Description = Description,
            Name = Name,
            Unique = Unique,
            Charges = Charges,
            MaxCharges = MaxCharges,
            ChargeType = ChargeType,
            ChargeTypeValue = ChargeTypeValue,
            ApplyType = ApplyType,
            ShowStacks = ShowStacks,
            EffectColor = EffectColor,
            UserUnique = UserUnique,
            ParentEffectList = ParentEffectList
        };
    }

    public Effect Clone(UnitBe appliedBy)
    {
        Effect effect = Clone();
        effect.AppliedBy = appliedBy;

        return effect;
    }

    public void ApplyTo(UnitBe target)
    {
        EffectApplyer.ApplyTo(this, target);
    }

    public void UnApplyTo(UnitBe target)
    {
        EffectApplyer.UnApplyTo(this, target);
    }

    public void GainCharge(UnitBe unit)
    {
        // A negative count, as in the -1 default, skips both the gain and the event. Example:
        // Charges 2, ChargeTypeValue 3 and MaxCharges 4 give 5, which is capped to 4.
        if (Charges >= 0)
        {
            Charges += ChargeTypeValue;
            if (Charges > MaxCharges)
            {
                Charges = MaxCharges;
            }
            // Raised after the cap, even when the cap left Charges unchanged.
            Events.Instance.Raise(new OnEffectGainChargeEvent()
            {
                Effect = this,
                Unit = unit
            });
        }
    }
}
