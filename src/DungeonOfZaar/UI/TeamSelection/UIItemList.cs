/*
 * Builds a grid of item icons from the item database, then reorders and highlights it on request.
 * Load creates one icon for each locally available item plus empty filler slots, and records every
 * icon in _objects. SortChildren ranks those icons by whether their item type matches the selected
 * type bits, then by name, and ReloadIcons moves them into newly created rows. In both builders
 * the rows alternate between MaximumElementsInRow and MinimumElementsInRow slots, starting with
 * the maximum. SetSortType stores a new key without re-sorting, while TriggerSort, SetSortOrder
 * and ResetSort re-sort at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace DungeonOfZaar.UI.TeamSelection
{

    /// <summary>
    /// A UI item icon list
    /// </summary>
    public class UIItemList : UIList
    {
        /// <summary>
        /// Every icon AddObjectToRow has created, empty slots included; SortChildren reorders this
        /// list, not the transform hierarchy.
        /// </summary>
        private List<ItemIcon> _objects;
        /// <summary>
        /// Type bits to highlight; an icon matches when its item type plus one contains all of
        /// these bits.
        /// </summary>
        private Item.EItemType _sortingOrder;

        private ESort _secondSortType;
        private bool _ascending;
        /// <summary>
        /// Secondary sort keys for each ESort value; an icon without an item yields an empty
        /// string.
        /// </summary>
        private readonly Dictionary<ESort, Func<ItemIcon, string>> _itemSecondSort;

        public UIItemList()
        {
            _objects = new List<ItemIcon>();
            _ascending = true;

            _itemSecondSort = new Dictionary<ESort, Func<ItemIcon, string>>
            {
                {ESort.Name, obj => obj.Item != null ? obj.Item.Name : string.Empty},
                {ESort.Newest, obj => obj.Item != null ? obj.Item.Name : string.Empty},
            };
        }

        private void Start()
        {
            // Without a database instance the list is neither built nor sorted.
            if (ItemDatabase.Instance != null)
            {
                Load();
                SortChildren();
            }
        }

        /// <summary>
        /// Loads the UI list with the item database
        /// </summary>
        private void Load()
        {
            // Destroy is deferred to the end of the frame, so the children are also detached,
            // leaving an empty hierarchy for the new rows.
            for (var i = 0; i < transform.childCount; i++)
                Destroy(transform.GetChild(i).gameObject);

            transform.DetachChildren();

            // isPair flips on each new row, so starting at true makes the first row use
            // MaximumElementsInRow.
            var isPair = true;
            var nextRow = true;
            Transform row = null;

            var items = ItemDatabase.Instance.Items;
            foreach (var item in items)
            {
                // Items not available locally get no icon.
                if (!item.AvailableLocal)
                    continue;
                
                if (nextRow)
                {
                    row = Instantiate(RowPrefab).transform;
                    row.SetParent(transform, false);
                    nextRow = false;
                    isPair = !isPair;
                }
                AddObjectToRow(row, item);
                // With the defaults of 5 and 4, seven items fill a row of five, then start a row
                // of four that holds two items.
                if (row.childCount == (isPair ? MinimumElementsInRow : MaximumElementsInRow))
                    nextRow = true;
            }

            // Pads the last partial row with empty slots; in the seven-item example, two empty
            // slots complete the row of four.
            while (!nextRow)
            {
                AddObjectToRow(row, null);
                if (row.childCount == (isPair ? MinimumElementsInRow : MaximumElementsInRow))
                    nextRow = true;
            }
                
            // Adds one fully empty row, continuing the alternation, so the grid ends with blank
            // slots.
            for (var i = 0; i < 1; i++)
            {
                row = Instantiate(RowPrefab).transform;
                row.SetParent(transform, false);
                isPair = !isPair;
                for (var j = isPair ? MinimumElementsInRow : MaximumElementsInRow; j > 0; j--)
                {
                    AddObjectToRow(row, null);
                }
            }
        }

        /// <summary>
        /// Rebuilds the rows from a sequence that is already ordered, reparenting existing icons
        /// instead of creating new ones; rows follow the same size pattern as Load.
        /// </summary>
        private void ReloadIcons(IEnumerable<ItemIcon> icons)
        {
            for (var i = 0; i < transform.childCount; i++)
                Destroy(transform.GetChild(i).gameObject);

            transform.DetachChildren();

            var isPair = true;
            var nextRow = true;
            Transform row = null;

            foreach (var icon in icons)
            {
                if (nextRow)
                {
                    row = Instantiate(RowPrefab).transform;
                    row.SetParent(transform, false);
                    nextRow = false;
                    isPair = !isPair;
                }
                if (icon != null)
                    icon.transform.SetParent(row);

                if (row.childCount == (isPair ? MinimumElementsInRow : MaximumElementsInRow))
                    nextRow = true;
            }
        }

        /// <summary>
        /// Adds an item to the current UI list
        /// </summary>
        /// <param name="row">Cuurent row to allocate the item</param>
        /// <param name="item">The item, or null for an empty slot</param>
        private void AddObjectToRow(Transform row, Item item)
        {
            var icon = Instantiate(ObjectPrefab).GetComponent<ItemIcon>();
            // Filled and empty slots get the same translucent dark background.
            icon.Background.color = new Color(0, 0, 0, 0.5f);
            icon.Item = item;
            // Only slots that hold an item can be dragged.
            icon.Draggable = !(icon.Item == null);
            icon.transform.SetParent(row, false);
            // Load runs after Item is set; for empty slots, the image and multiplier text are
            // hidden afterwards, which overrides what Load displayed.
            icon.Load();

            if (item == null)
            {
                icon.Image.enabled = false;
                icon.MultiplierTag.text = string.Empty;
            }
            
            icon.gameObject.SetActive(true);
            _objects.Add(icon);
        }

        /// <summary>
        /// Sort the UI children
        /// </summary>
        /// <param name="value">item type to highlight</param>
        public void TriggerSort(int value)
        {
            // The cast applies before the addition, so value 0 selects type bits 1 and value 1
            // selects type bits 2.
            _sortingOrder = (Item.EItemType) value+1;
            SortChildren();
        }

        /// <summary>
        /// Sets the type of the second sort.
        /// </summary>
        /// <param name="value">The sort type.</param>
        public void SetSortType(int value)
        {
            // Changes only the key; the displayed order updates on the next SortChildren call.
            _secondSortType = (ESort) value;
        }

        /// <summary>
        /// Sets the order of the children : Descending or Ascending
        /// </summary>
        /// <param name="ascending">if set to <c>true</c> [ascending].</param>
        public void SetSortOrder(bool ascending)
        {
            _ascending = ascending;
            SortChildren();
        }

        public void ResetSort()
        {
            _sortingOrder = Item.EItemType.Consumable;
            SortChildren();
        }

        /// <summary>
        /// Sorts the children.
        /// </summary>
        public void SortChildren()
        {
            // The primary rank is 0 when the item's type plus one contains every bit of
            // _sortingOrder, 1 for other items and 2 for empty slots, so empty slots always come
            // last. With _sortingOrder 2, type 1 gives (1+1)&2 = 2 and rank 0, while type 0 gives
            // 1&2 = 0 and rank 1.
            var newList = _objects.OrderBy(obj => obj.Item != null
                ? ((int)obj.Item.Type + 1 & (int)_sortingOrder) == (int)_sortingOrder ? 0 : 1
                : 2);
            
            // Within each rank, icons are ordered by the secondary key, ascending or descending;
            // OrderBy is stable, so ties keep their order from _objects.
            if (_ascending)
                newList = newList.ThenBy(_itemSecondSort[_secondSortType]);
            else
                newList = newList.ThenByDescending(_itemSecondSort[_secondSortType]);

            // Items that don't match are greyed and matching items are restored to white; empty
            // slots are left alone.
            foreach (var icon in _objects)
            {
                if (icon.Item !=null && icon.Image != null && ((int)icon.Item.Type + 1 & (int)_sortingOrder) !=
                    (int) _sortingOrder)
                {
                    icon.Image.GetComponent<Animator>().SetBool("Grayscaled", true);
                    icon.Image.GetComponent<Animator>().SetTrigger("Normal");
                    icon.Image.color = Color.grey;
                }
                else if (icon.Item != null && icon.Image != null)
                {
                    icon.Image.GetComponent<Animator>().SetBool("Grayscaled", false);
                    icon.Image.GetComponent<Animator>().SetTrigger("Normal");
                    icon.Image.color = Color.white;
                }
            }

            // Icons must leave their rows before ReloadIcons destroys the rows, or they would be
            // destroyed with them.
            for (var i = 0; i < transform.childCount; i++)
                transform.GetChild(i).DetachChildren();

            // The query is deferred, so the ordering is computed here, when ReloadIcons enumerates
            // it.
            ReloadIcons(newList);
        }
    }
}
