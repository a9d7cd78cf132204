// Stand-in for the Unity engine: the UnityEngine.UI package (Graphic, Image, RawImage, Text, Button,
// InputField, layout components, ScrollRect, GraphicRaycaster). Nothing draws: components keep their values.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public Texture mainTexture { get { return texture; } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    /// <summary>A click is onClick.Invoke().</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>Setting text to a new value raises onValueChanged with it, as typing does.</summary>
    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
    }

    public class GridLayoutGroup : MonoBehaviour { }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth { get; set; } = -1f;
    }

    /// <summary>OnScroll moves the content by the wheel delta (y inverted, as in Unity).</summary>
    public class ScrollRect : MonoBehaviour, IScrollHandler
    {
        public RectTransform content { get; set; }

        public virtual void OnScroll(PointerEventData data)
        {
            if (content == null || data == null) return;
            Vector2 d = data.scrollDelta;
            d.y *= -1f;
            content.anchoredPosition = content.anchoredPosition + d;
        }
    }

    /// <summary>Finds nothing: no UI geometry is simulated.</summary>
    public class GraphicRaycaster : MonoBehaviour
    {
        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
