using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A selectable menu button.
/// </summary>
public class UIButton : MonoBehaviour
{
    public bool Enabled { get; set; }
    public bool Selected { get; private set; }
    public bool InvokeOnDeselect;
    public UnityEvent OnClick = new UnityEvent();

    public void Select()
    {
        throw new System.NotImplementedException();
    }

    public void Deselect()
    {
        throw new System.NotImplementedException();
    }
}
