/// <summary>
/// Raised when the active unit starts a move; FreeMove when the move spends a move charge.
/// </summary>
public class OnActiveUnitMovingEvent : UnitEvent
{
    public bool FreeMove;
}
