/*
 * Raises a cancel-popup event whenever the right mouse button is released, checked once per frame.
 */
using UnityEngine;

public class OnCancelPopupEvent : GameEvent
{
}

public class MouseManager : MonoBehaviour
{
    public MouseManager()
    {
    }

    void Update()
    {
        if (Input.GetMouseButtonUp(1))
        {
            Events.Instance.Raise(new OnCancelPopupEvent());
        }
    }
}
