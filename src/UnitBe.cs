using UnityEngine;
using PROTOTYPE;

public class OnSpeedChangedEvent : UnitEvent { }

public class OnMoveChargeGainEvent : UnitEvent { }

public class OnUnitDestroyedEvent : UnitEvent { }
public class OnUpdateUIEvent : UnitEvent { }

public class OnDeathEvent : UnitEvent { }

public class OnMoveChargeChangeEvent : UnitEvent { }

public class OnActionChargeChangeEvent : UnitEvent { }

public class OnRefreshOrientationEvent : UnitEvent { }

/// <summary>
/// Base type for events that carry the effect that was added or removed.
/// </summary>
public class EffectEvent : UnitEvent
{
    public Effect Effect;
}

public class OnEffectAddedEvent : EffectEvent { }

public class OnEffectRemovedEvent : EffectEvent { }

public class OnActionEvent : UnitEvent
{
    public float Time { get; set; }
}

public class OnIsHealedEvent : UnitEvent
{
    public int Heal;
    public UnitBe Launcher;
    public int SpellID;
}

public class OnIsHurtEvent : UnitEvent
{
    public UnitBe AttackingUnit;
    public UnitBe.EAttackFXType AttackType;
    public int Damages;
    public int SpellID;
}

/// <summary>
/// Carries the same fields as OnIsHurtEvent so listeners can see the damage before it is applied.
/// </summary>
public class OnWillBeHurtEvent : OnIsHurtEvent { }
