/// <summary>
/// Raised by Effect.GainCharge, carrying that effect and the unit passed to it.
/// </summary>
public class OnEffectGainChargeEvent : GameEvent {
    public Effect Effect;
    public UnitBe Unit;
}
