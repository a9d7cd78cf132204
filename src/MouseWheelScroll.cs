/*
 * Forwards mouse-wheel scroll events received by this object to the ScrollRect on the same
 * GameObject, which is cached in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MouseWheelScroll : MonoBehaviour, IScrollHandler
{
    ScrollRect rect;
    public void Start()
    {
        rect = GetComponent<ScrollRect>();
    }


    public void OnScroll(PointerEventData e)
    {
        rect.OnScroll(e);
    }
}
