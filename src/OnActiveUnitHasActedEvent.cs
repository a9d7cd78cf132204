/// <summary>
/// Raised when the active unit has used an action of the given type.
/// </summary>
public class OnActiveUnitHasActedEvent : UnitEvent
{
    public EActType type;
}
