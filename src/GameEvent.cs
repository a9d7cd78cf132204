/// <summary>
/// Base class of every event raised through Events.
/// </summary>
public class GameEvent
{
}

/// <summary>
/// An event about one unit.
/// </summary>
public class UnitEvent : GameEvent
{
    public UnitBe Unit;
}
