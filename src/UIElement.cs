using UnityEngine;

/// <summary>
/// Base of the menu's UI elements.
/// </summary>
public class UIElement : MonoBehaviour
{
}
