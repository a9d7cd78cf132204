/// <summary>
/// Raised when an effect is applied to a unit.
/// </summary>
public class OnEffectAppliedEvent : UnitEvent
{
    public Effect Effect;
}
