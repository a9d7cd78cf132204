/*
 * Knight unit with a recharging shield, a magic shield and a protection ability. Init adds a
 * one-charge shield that gains a charge on the other team's turn, adds a clone of the magic
 * shield, and subscribes to shield-break and movement events. The second ability clears earlier
 * protection, gives its spell to one ally and records that ally in protectedUnits. Moves and turn
 * ends then reapply, drop or forget that protection depending on distance. A shield break removes
 * the magic shield, and every finished round adds a new clone of it.
 */
using UnityEngine;

public class knightBe : UnitBe
{
    public Transform teamTile;

    /// <summary>
    /// This template is never added to a unit; only clones of it are, at Init and after each round.
    /// </summary>
    Effect _magicShieldEffect = new Effect
    {
        Name = "£SPELL_2_NAME£",
        Description = "$SPELL_2_DESC$",
        IconID = 301,
        Type = EEffectType.EffectImmunity,
        Target = ETarget.Ally,
        MidTurns = 2,
        Unique = true,
        ID = (int)EEffectID.MagicShield,
        FXID = 12
    };

    /// <summary>
    /// There are four slots, but SecondAction empties all of them before filling one, so at most
    /// one is set after a cast.
    /// </summary>
    public UnitBe[] protectedUnits = new UnitBe[4];

    public knightBe()
    {
        UnitType = EUnit.Knight;
        AttackType = EAttackFXType.Physical;
    }

    public override void Init(CharacterInfo infos)
    {
        base.Init(infos);

        State.AddEffect(new Effect
        {
            AppliedBy = this,
            ApplyType = EEffectApplyType.OnWillBeDamaged,
            Charges = 1,
            ChargeType = EChargeType.GainChargeOnOtherTeamTurn,
            ChargeTypeValue = 1,
            MaxCharges = 1,
            Type = EEffectType.Shield,
            Target = ETarget.Ally,
            MidTurns = -1,
        });

        // AppliedBy is set on the template before cloning, so every clone made from it names this
        // knight.
        _magicShieldEffect.AppliedBy = this;
        State.AddEffect(_magicShieldEffect.Clone());

        Events.Instance.AddListener<OnShieldBreakEvent>(HandleOnShieldBreak);
        Events.Instance.AddListener<OnUnitHasMovedEvent>(HandleOnUnitHasMoved);
    }

    public override bool SecondAction(TilePosition target, int step = 1)
    {
        UnitBe TargetUnit = Singleton<Game>.Instance.GetUnit(target);
        Spell spell = Singleton<SpellDatabase>.Instance.Spells[Abilities[1].SelectedID];

        // Only allies can be protected; the knight itself passes because it shares its own TeamID.
        if (TargetUnit == null || TargetUnit.TeamID != TeamID)
            return false;

        float Delay = spell.AnimationDelay;
        float FaceDelay = Act(target, Delay) - Delay;

        Delay += FaceDelay;

        // Every slot's earlier protection is removed before the new target is stored, so casting
        // again moves the buff to the new ally.
        for (int i = 0; i < protectedUnits.Length; ++i)
            if (protectedUnits[i] != null)
            {
                protectedUnits[i].State.RemoveEffects((int)EEffectID.VertuousProtection, this);
                protectedUnits[i] = null;
            }

        // The spell lands after Delay, but the slot is filled at once, so movement checks can see
        // the unit before its effect arrives.
        StartCoroutine(ApplyEffect(Delay, TargetUnit, spell));
        touchedUnit = TargetUnit;

        for (int i = 0; i < protectedUnits.Length; ++i)
            if (protectedUnits[i] == null)
            {
                protectedUnits[i] = TargetUnit;
                break;
            }

        anim.SetFloat("AttackIndex", 1);
        StartCoroutine(LaunchAnim(FaceDelay, "TAttack"));

        Events.Instance.Raise(new OnActiveUnitHasActedEvent() { Unit = this, type = EActType.Capacity2 });
        return true;
    }

    void OnDestroy()
    {
        Events.Instance.RemoveListener<OnShieldBreakEvent>(HandleOnShieldBreak);
        Events.Instance.RemoveListener<OnUnitHasMovedEvent>(HandleOnUnitHasMoved);
    }


    void HandleOnUnitHasMoved(OnUnitHasMovedEvent e)
    {
        VerifyProtectionBuff();
    }

    void VerifyProtectionBuff()
    {
        for (int i = 0; i < protectedUnits.Length; ++i)
        {
            if (protectedUnits[i] != null)
                if (protectedUnits[i].Position.Distance(Position) >= 2)
                    protectedUnits[i].State.RemoveEffects((int)EEffectID.VertuousProtection, this);
                else
                {
                    if (!protectedUnits[i].State.HasEffect((int)EEffectID.VertuousProtection, this))
                        StartCoroutine(ApplyEffect(0, protectedUnits[i], Singleton<SpellDatabase>.Instance.Spells[Abilities[1].SelectedID]));
                }
        }
    }

    void HandleOnShieldBreak(OnShieldBreakEvent e)
    {
        // Only a break of this knight's own shield matters, and it takes the magic shield away as
        // well.
        if (e.Unit == this)
            State.RemoveEffects((int)EEffectID.MagicShield);
    }

    protected override void HandleOnTeamHasFinishedTurn(OnTeamHasFinishedTurnEvent e)
    {
        for (int i = 0; i < protectedUnits.Length; ++i)
        {
            if (protectedUnits[i] != null)
                if (protectedUnits[i].Position.Distance(Position) >= 2 || e.TeamID != TeamID)
                {
                    protectedUnits[i].State.RemoveEffects((int)EEffectID.VertuousProtection, this);
                    protectedUnits[i] = null;
                }
                else
                {
                    // A unit still in range that has lost this knight's buff is forgotten rather
                    // than given the buff again.
                    if (!protectedUnits[i].State.HasEffect((int)EEffectID.VertuousProtection, this))
                        protectedUnits[i] = null;
                }
        }

        base.HandleOnTeamHasFinishedTurn(e);
    }

    protected override void AllUnitTurnFinished(AllUnitTurnFinishedEvent e)
    {
        base.AllUnitTurnFinished(e);

        // A new magic shield clone is added after the base round-end handling, once per finished
        // round.
        State.AddEffect(_magicShieldEffect.Clone());
    }
}
