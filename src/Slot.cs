/*
 * Holds one draggable unit or item on a podium or item slot, and turns UI drag gestures into game
 * events. SetUnit places a new draggable under this slot and destroys any previous one.
 * OnBeginDrag moves the occupant into DraggedDraggable and raises a begin event. OnEndDrag raises
 * the matching end event and clears DraggedDraggable. Pointer enter and exit toggle a highlight,
 * but only while the relevant manager reports a drag or the slot holds something.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Slot : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    // BindField
    public bool IsItem;
    [SerializeField]
    private Sprite OtherSprite;
    [SerializeField]
    private SpriteRenderer PodiumSlot;
    [SerializeField]
    private Image ItemSlot;

    /// <summary>
    /// Every TriggerSprite call flips this flag, so enter and exit must arrive in pairs to keep the
    /// highlight in step with the pointer.
    /// </summary>
    private bool _pointerOver = false;

    [SerializeField]
    private Vector2 Offset = Vector2.zero;

    public Draggable Draggable
    {
        get;
        private set;
    }

    public Draggable DraggedDraggable
    {
        get;
        private set;
    }

    public CharacterInfo Infos
    {
        get;
        private set;
    }

    public Gameplay.Item Item
    {
        get;
        private set;
    }

    #region UI Event Handler Interface Methods

    public void OnPointerEnter(PointerEventData e)
    {
        // Highlights a podium slot during a character drag, an item slot during an item drag, or
        // any slot that currently holds a draggable.
        if ((PodiumSlot != null && MonoSingleton<CharacterManager>.Instance.IsDragging) || ((ItemSlot != null && MonoSingleton<ItemManager>.Instance.IsDragging) || Draggable != null)) {
            TriggerSprite();
        }
    }

    public void OnPointerExit(PointerEventData e)
    {
        if (PodiumSlot != null && MonoSingleton<CharacterManager>.Instance.IsDragging || ((ItemSlot != null && MonoSingleton<ItemManager>.Instance.IsDragging) || Draggable != null))
        {
            TriggerSprite();
        }
    }
    #endregion

    public void TriggerSprite()
    {
        _pointerOver = !_pointerOver;
        if(PodiumSlot != null)
        {
            if (_pointerOver)
            {
                PodiumSlot.material = MonoSingleton<MaterialManager>.Instance.Outline;
            }
            else
            {
                PodiumSlot.material = MonoSingleton<MaterialManager>.Instance.SpriteDefault;
            }
        }
        else if (ItemSlot != null)
        {
            // PodiumSlot is null in this branch, so tmp is always the current item sprite, which
            // is swapped with OtherSprite on each toggle.
            Sprite tmp = PodiumSlot != null ? PodiumSlot.sprite : ItemSlot.sprite;
            ItemSlot.sprite = OtherSprite;
            OtherSprite = tmp;
        }
    }

    public void SetUnit(Draggable unit, CharacterInfo infos)
    {
        if (Draggable != null)
        {
            // The old occupant is destroyed rather than returned, so a caller must move it
            // elsewhere first if it should survive.
            Destroy(Draggable.gameObject, 0);
        }
        this.Draggable = unit;
        this.Infos = infos;
        if (unit != null)
        {
            unit.transform.localPosition = new Vector3(Offset.x, Offset.y, 0);
            unit.transform.SetParent(transform, false);
            // Plays the attack animation as the unit lands in the slot.
            unit.GetComponentInChildren<Animator>(true).SetTrigger("TAttack");
        }
    }

    public void SetUnit(Draggable drag, Gameplay.Item infos)
    {
        if (Draggable != null)
        {
            Destroy(Draggable.gameObject, 0);
        }
        this.Draggable = drag;
        this.Item = infos;

        if (drag != null)
        {
            drag.transform.SetParent(transform, false);
            drag.transform.localPosition = new Vector3(Offset.x, Offset.y, 0);

            if (drag != null)
            {
                ItemIcon icon = drag.GetComponentInChildren<ItemIcon>(true);
                (icon.transform as RectTransform).sizeDelta = new Vector2(160, 160);
                icon.Background.enabled = false;
            }
        }
    }

    public void OnDrag(PointerEventData e)
    {
    }

    public void OnBeginDrag(PointerEventData e)
    {
        if (Draggable != null)
        {
            DraggedDraggable = Draggable;

            // Clearing Draggable makes the slot count as empty during the drag, so listeners can
            // place something else through SetUnit without destroying the dragged object.
            Draggable = null;

            if (PodiumSlot != null)
            {
                Events.Instance.Raise(new OnBeginDragUnitEvent() { Infos = Infos, Draggable = DraggedDraggable, Slot = this });
            }
            else if (ItemSlot != null)
            {
                Events.Instance.Raise(new OnBeginDragItemEvent() { Item = Item, Draggable = DraggedDraggable, LastPosition = transform, Slot = this });
            }
        }
    }

    public void OnEndDrag(PointerEventData e)
    {
        if (DraggedDraggable != null)
        {
            // Infos is cleared before the end event while Item is kept, so listeners receive the
            // unit's info only through the event's copy.
            CharacterInfo save = Infos;
            Infos = null;

            if (PodiumSlot != null)
            {
                Events.Instance.Raise(new OnEndDragUnitEvent() { Infos = save, Draggable = DraggedDraggable, Slot = this });
            }
            else if (ItemSlot != null)
            {
                Events.Instance.Raise(new OnEndDragItemEvent() { Item = Item, Draggable = DraggedDraggable, LastPosition = transform, Slot = this });
            }
            
            DraggedDraggable = null;
        }
    }
}
