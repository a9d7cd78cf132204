/*
 * Event payloads for item use: an item about to be used, a click on a target unit, an equip or
 * consume applied to a unit, and a new item given to a team.
 */
using Gameplay;
using UnityEngine.Events;

public class OnItemWillBeUsedEvent : GameEvent
{
    public Item Item;
}

public class ItemClickedOnTargetEvent : GameEvent
{
    public UnitBe target;
}

public class OnEquipItemEvent : GameEvent
{
    public UnitBe target;
    public Item item;

    public OnEquipItemEvent(UnitBe target, Item item)
    {
        this.target = target;
        this.item = item;
    }
}

public class OnConsumeItemEvent : GameEvent
{
    public UnitBe target;
    public Item item;
 }

public class OnNewItemEvent : GameEvent
{
    public Item item; 
    public ETeam team;
    public OnNewItemEvent(Item item, ETeam team)
    {
        this.team = team;
        this.item = item;
    }
}
