/*
 * Event payloads that carry an item, paired either with the unit it is used on or with a team for
 * charging.
 */
using Gameplay;
public class OnUseItemEvent: GameEvent {
    public UnitBe target;
    public Item item;

    public OnUseItemEvent(UnitBe target, Item item) {
        this.target = target;
        this.item = item;
    }
}
public class OnChargeItemEvent: GameEvent {
    public Item item;
    public ETeam team;

    public OnChargeItemEvent(Item item, ETeam team) {
        this.team = team;
        this.item = item;
    }
}
