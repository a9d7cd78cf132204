/*
 * An empty game event, so listeners can react only to its type.
 */
using UnityEngine;

public class AfflictionFXEvent : GameEvent
{
}
