using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A selectable menu button. A click on an enabled button runs OnClick, toggles the selection and
/// raises OnButtonClickedEvent, which ButtonGroupManager uses to keep its groups.
/// </summary>
public class UIButton : MonoBehaviour, IPointerClickHandler
{
    public bool Enabled { get; set; } = true;
    public bool Selected { get; private set; }
    public bool InvokeOnDeselect;
    public UnityEvent OnClick = new UnityEvent();

    public void OnPointerClick(PointerEventData e)
    {
        if (!Enabled)
            return;

        // OnClick runs before the toggle, as ButtonGroupManager does for its default buttons.
        OnClick.Invoke();
        if (Selected)
            Deselect();
        else
            Select();
        Events.Instance.Raise(new OnButtonClickedEvent { Button = this });
    }

    public void Select()
    {
        Selected = true;
    }

    public void Deselect()
    {
        Selected = false;
    }
}
