using UnityEngine;

/// <summary>
/// Event signalling that the UI teams list has changed.
/// </summary>
public class OnTeamListChangedEvent : GameEvent
{
}

/// <summary>
/// Event signalling that the current team has changed.
/// </summary>
public class OnCurrentTeamChangedEvent : GameEvent
{
}
