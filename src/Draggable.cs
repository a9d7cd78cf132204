/*
 * Makes an object follow the mouse every frame while a drag coroutine runs. StartDragging begins
 * the loop and StopDragging halts it. In UI mode the pointer is mapped into the parent canvas's
 * plane; otherwise the main camera converts the screen point to world space.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Draggable : MonoBehaviour
{
    [SerializeField]
    private GameObject Display;

    private Coroutine _coroutine;

    public bool DragOnUI;

    public void StartDragging()
    {
        // Stops any earlier drag first, so that only one follow loop runs.
        StopDragging();
        _coroutine = StartCoroutine(Drag());
    }

    public void StopDragging()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
    }

    IEnumerator Drag()
    {
        while (true)
        {
            if (DragOnUI)
            {
                var _canvas = GetComponentInParent<Canvas>();
                Vector2 pos;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform, Input.mousePosition, _canvas.worldCamera, out pos);
                transform.position = _canvas.transform.TransformPoint(pos);
            }
            else
            {
                transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            
            yield return new WaitForEndOfFrame();
        }
    }
}
