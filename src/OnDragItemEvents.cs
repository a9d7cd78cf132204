/*
 * Payloads for the start and end of an item drag: the item, its draggable, the source slot and the
 * slot's transform.
 */
using UnityEngine;
using Gameplay;

public class OnBeginDragItemEvent : GameEvent
{
    public Item Item;
    public Draggable Draggable;
    public Transform LastPosition;
    public Slot Slot;
}

public class OnEndDragItemEvent : GameEvent
{
    public Item Item;
    public Draggable Draggable;
    public Transform LastPosition;
    public Slot Slot;
}
