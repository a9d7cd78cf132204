/*
 * Tracks a bag's item list, padded with null placeholders, and a running count of the slots its
 * items occupy, checked against a fixed capacity before each placement.
 */
using System.Collections.Generic;
using Gameplay;
using UnityEngine;

public class BagInfo {
    public BagInfo() {
        items = new List<Item>();
        clear();
    }

    public List<Item> items { get; private set; }

    /// <summary>
    /// Growing pads the list with nulls up to the requested count, so every slot index below it can
    /// be read and assigned.
    /// </summary>
    public int size {
        get {
            return items.Count;
        }
        set {
            if (items.Count != value) {
                items.Capacity = value;
                for (int x = items.Count; x != value; x++)
                    items.Add(null);
            }
        }
    }

    public int slotCount {
        get {
            return Constants.BAG_SLOTS;
        }
    }

    public int usedSlots { get; private set; }

    private void removePlaceholders() {
        items.RemoveAll(info => info == null);
    }

    /// <summary>
    /// Afterwards size reports only the non-null items and later items shift down, so old slot
    /// indices no longer line up with set or canAdd.
    /// </summary>
    public void validate() {
        removePlaceholders();
    }

    public void clear() {
        items.Clear();
        size = Constants.BAG_SLOTS;
        usedSlots = 0;
    }

    public bool full() {
        return usedSlots == slotCount;
    }

    /// <summary>
    /// Net change in occupied slots when newItem replaces oldItem, with null counting as zero;
    /// replacing a 2-slot item with a 3-slot one gives 1.
    /// </summary>
    static int slotDifferential(Item oldItem, Item newItem) {
        var oldSlots = oldItem != null ? oldItem.Slots : 0;
        var newSlots = newItem != null ? newItem.Slots : 0;
        var slotsToBeAdded = newSlots - oldSlots;
        return slotsToBeAdded;
    }

    public void set(Item item, int slot) {
        if (!canAdd(item, slot))
            throw new UnityException("Can't add item!");

        var slotsToBeAdded = slotDifferential(items[slot], item);
        items[slot] = item;
        usedSlots += slotsToBeAdded;
    }

    /// <summary>
    /// slot must be an index inside the list; a replacement that frees slots always passes.
    /// </summary>
    public bool canAdd(Item item, int slot) { 
        var newUsedSlots = usedSlots + slotDifferential(items[slot], item);
        return newUsedSlots <= slotCount;
    }
}
