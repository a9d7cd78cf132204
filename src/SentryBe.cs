/// <summary>
/// Sentry unit that stacks a unique "steady aim" power bonus for each round it stays in place. A
/// round end adds a stack if the sentry has not moved, a non-free move clears every stack, and
/// damage from a physical attacker takes one away. The bonus is kept in a template whose Value is
/// updated; the effect is then removed and re-added as a clone, so the state holds a single copy.
/// </summary>
public class SentryBe : UnitBe
{
    private Effect _turretCharge;
    /// <summary>
    /// _movedSinceLastTurn starts as true, so the first round end only clears the flag and adds no
    /// stack.
    /// </summary>
    private bool _movedSinceLastTurn = true,
                _attackedSinceLastTurn = false;

    public SentryBe()
    {
        UnitType = EUnit.Sentry;
        AttackType = EAttackFXType.Physical;

        _turretCharge = new Effect
        {
            AppliedBy = this,
            Type = EEffectType.PowerMod,
            ID = (int)EEffectID.TurretStay,
            MidTurns = -1,
            Target = ETarget.Ally,
            Value = 1,
            IconID = 304,
            ShowStacks = true,
            EffectColor = EEffectColor.Bonus,
            Unique = true,
            Name = "£EFFECT_STEADYAIM£",
            Description = "$EFFECT_STEADYAIM_DESC$",
        };
    }

    void Awake()
    {
        Events.Instance.AddListener<OnActiveUnitMovingEvent>(HandleOnActiveUnitMoving);
    }

    void OnDestroy()
    {
        Events.Instance.RemoveListener<OnActiveUnitMovingEvent>(HandleOnActiveUnitMoving);
    }

    void HandleOnActiveUnitMoving(OnActiveUnitMovingEvent e)
    {
        // Free moves and moves made by other units leave the stacks in place.
        if (e.Unit == this && !e.FreeMove)
        {
            _movedSinceLastTurn = true;
            RemoveAllCharges();
        }
    }

    private void AddCharge()
    {
        Effect effect = State.GetEffect((int)EEffectID.TurretStay);

        if (effect != null)
        {
            // The cap is checked against the template's Value, and the new value comes from the
            // stored effect. With a stored effect at 2 and a template below the cap, the next
            // value is 3.
            if (_turretCharge.Value < Effect.MaxStacks)
                _turretCharge.Value = effect.Value + 1;

            State.RemoveEffects((int)EEffectID.TurretStay);
        }

        State.AddEffect(_turretCharge.Clone());
    }

    private void RemoveCharge()
    {
        Effect effect = State.GetEffect((int)EEffectID.TurretStay);

        if (effect != null)
        {
            // At one stack the effect is removed completely instead of dropping to zero.
            if (effect.Value > 1)
            {
                _turretCharge.Value = effect.Value - 1;
                State.RemoveEffects((int)EEffectID.TurretStay);
                State.AddEffect(_turretCharge.Clone());
            }
            else
                State.RemoveEffects((int)EEffectID.TurretStay);
        }
    }

    private void RemoveAllCharges()
    {
        // The template is reset to 1, so the next charge starts a new count.
        _turretCharge.Value = 1;
        State.RemoveEffects((int)EEffectID.TurretStay);
    }

    protected override void AllUnitTurnFinished(AllUnitTurnFinishedEvent e)
    {
        base.AllUnitTurnFinished(e);

        // Each round end either adds a stack or clears the move flag, never both, so a round with
        // movement earns nothing.
        if (!_movedSinceLastTurn)
            AddCharge();
        else
            _movedSinceLastTurn = false;

        // The attack flag is cleared at every round end, whether or not a stack was added.
        _attackedSinceLastTurn = false;
    }

    public override void TakeDamage(int iDamages, UnitBe attacker, EAttackModifiers modifiers, int spellID)
    {
        base.TakeDamage(iDamages, attacker, modifiers, spellID);

        // Only physical attackers cost a charge, one stack per hit.
        if (!_attackedSinceLastTurn && (attacker != null && attacker.AttackType == EAttackFXType.Physical))
            RemoveCharge();
    }
}
