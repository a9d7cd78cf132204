// Stand-in for the Unity engine: UnityEngine.EventSystems (EventSystem, PointerEventData,
// RaycastResult, the pointer handler interfaces) and UnityEngine.Events (UnityAction, UnityEvent).
// No pointer events are generated: the host or the scripts call the handlers themselves.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 scrollDelta { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public int pointerId { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance;
        public Vector2 screenPosition;
        public Vector3 worldPosition;
        public bool isValid { get { return gameObject != null; } }
    }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>The first enabled EventSystem on an active object, or null.</summary>
        public static EventSystem current
        {
            get
            {
                foreach (EventSystem e in Engine.ActiveComponents<EventSystem>())
                    if (e.enabled) return e;
                return null;
            }
        }

        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        /// <summary>Finds nothing (no UI geometry is simulated): the list is only cleared.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }

        public bool IsPointerOverGameObject() { return false; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners are called in the order added; Invoke works on a copy of the list.
    /// Instantiate gives a cloned component a new, empty event.</summary>
    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
        public override void RemoveAllListeners() { m_Listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in m_Listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Listeners.Remove(call); }
        public override void RemoveAllListeners() { m_Listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Listeners.ToArray()) a(arg0); }
    }
}
