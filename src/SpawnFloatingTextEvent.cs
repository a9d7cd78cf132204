using System.Collections.Generic;

/// <summary>
/// Asks for a floating text over a unit: a value and the effects to show.
/// </summary>
public class SpawnFloatingTextEvent : UnitEvent
{
    public enum EType
    {
        Neutral,
        Damage,
        Heal
    }

    public EType Type;
    public List<EEffectType> ShowableEffects;
    public int Value;
}
