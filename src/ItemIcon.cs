/*
 * UI icon for one item. Load fills the image, quality tag and charge counter from Item, or hides
 * itself when Item is null. It refreshes the counter on item-use events and plays an Active
 * animation when its item is about to be used. Pointer enter and exit are rebroadcast as icon
 * events without delay. When Draggable is set, a drag creates a draggable copy through ItemManager
 * and raises begin and end drag events carrying it.
 */
using Gameplay;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class OnMouseEnterItemIconEvent : ItemIconEvent
{}

public class OnMouseExitItemIconEvent : ItemIconEvent
{}

public class ItemIconEvent : GameEvent
{
    public ItemIcon ItemIcon;
    /// <summary>
    /// Defaults to true; the pointer handlers here send false.
    /// </summary>
    public bool IsDelayNeeded = true;
}

public class ItemIcon : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Tooltip Tooltip;

    public Item Item;

    public Image Background;

    public Image SuperiorQualityTag;

    public Text MultiplierTag;

    public Image Image;
    public Image AnimImage;
    public bool Draggable = false;
    private Draggable _dragged;

    private Button Button;
    private Animator _anim;

	public void Awake()
	{
		// Falls back to this object's own Image; the Button is then looked up on the Image's
		// object first, else on this one.
		if (this.Image == null)
		{
			this.Image = GetComponent<Image>();
		}
		
		Button = this.Image.GetComponent<Button>();
		if (Button == null) {
			Button = GetComponent<Button>();
		}
        _anim = GetComponent<Animator>();
	}

    public void TinyMode(bool tiny)
    {
        // TinyMode and Activate both need an Animator on this object, found in Awake.
        _anim.SetBool("Tiny",tiny);
    }

    public void Activate()
    {
        _anim.SetTrigger("Active");
    }

    private void OnEnable()
    {
        Events.Instance.AddListener<OnUseItemEvent>(HandleOnUseItem);
        Events.Instance.AddListener<OnItemWillBeUsedEvent>(HandleOnItemWillBeUsed);
    }

    private void OnDisable()
    {
        Events.Instance.RemoveListener<OnUseItemEvent>(HandleOnUseItem);
        Events.Instance.RemoveListener<OnItemWillBeUsedEvent>(HandleOnItemWillBeUsed);
    }

    private void HandleOnItemWillBeUsed(OnItemWillBeUsedEvent e)
    {
        // Compared by reference, so an icon showing a clone of the item does not react.
        if(e.Item == this.Item)
        {
            Activate();
        }
    }

    void HandleOnUseItem(OnUseItemEvent e)
    {
        // Every item use refreshes every icon's counter, not only the used item's.
        if (Item != null && MultiplierTag != null)
        {
            RefreshCharges();
        }
    }

    private void RefreshCharges()
    {
        MultiplierTag.text = string.Empty;
        // Items with no charging type show Charges and charging items show ActiveCharges, only
        // when that count is above 1; Charges 3 with type None shows x3, while ActiveCharges 1
        // shows nothing.
        if (Item.Charges > 1 && Item.ChargingType == Item.EChargingType.None || Item.ChargingType != Item.EChargingType.None && Item.ActiveCharges > 1)
        {
            MultiplierTag.text = Item.ChargingType == Item.EChargingType.None ? "x" + Item.Charges : "x" + Item.ActiveCharges;
        }
    }

    public void SetInteractable()
    {
        Button.interactable = true;
    }
	
	public void Load()
	{
        // A null Item clears the sprite and hides the whole object.
        if (Item != null)
		{
            this.SetInteractable();
            Image.sprite = Item.Icon;
            AnimImage.sprite = Item.Icon;
            if (SuperiorQualityTag != null)
            {
                SuperiorQualityTag.gameObject.SetActive(Item.SuperiorQuality);
            }
            RefreshCharges();

            this.gameObject.SetActive(true);
		} 
		else{
            this.Image.sprite = null;
            this.gameObject.SetActive(false);
		}
	}
	
	public void OnSelect()
	{
		if (this.Tooltip != null)
		{
			this.Tooltip.Load(this.Item, true);
		}
	}
	
	public void OnDeselect()
	{
		if (this.Tooltip != null)
		{
			this.Tooltip.Unload();
		}
	}

    public void OnPointerEnter(PointerEventData e)
    {
        Events.Instance.Raise(new OnMouseEnterItemIconEvent{ItemIcon = this, IsDelayNeeded = false});
    }

    public void OnPointerExit(PointerEventData e)
    {
        Events.Instance.Raise(new OnMouseExitItemIconEvent{ItemIcon = this, IsDelayNeeded = false});
    }

    /// <summary>
    /// Empty, but implementing IDragHandler is what makes the event system deliver the begin and
    /// end drag callbacks.
    /// </summary>
    public void OnDrag(PointerEventData e)
    {
    }

    public void OnBeginDrag(PointerEventData e)
    {
        if(Draggable)
        {
            Draggable draggable = ItemManager.Instance.CreateDraggable(Item);
            // The copy's background is turned off so only the item image follows the pointer.
            draggable.GetComponentInChildren<ItemIcon>().Background.enabled = false;
            _dragged = draggable;
            Events.Instance.Raise(new OnBeginDragItemEvent
                {
                    Item = Item, 
                    Draggable = draggable, 
                    LastPosition = null
                });
        }
    }

    public void OnEndDrag(PointerEventData e)
    {
        if (Draggable)
        {
            // The draggable made at drag start is handed over here and then forgotten.
            Events.Instance.Raise(new OnEndDragItemEvent
            {
                Item = Item,
                Draggable = _dragged,
                LastPosition = null
            });
            _dragged = null;
        }
    }
}
