// Stand-in for the Unity engine: UnityEngine.EventSystems (EventSystem, PointerEventData,
// RaycastResult, the pointer handler interfaces) and UnityEngine.Events (UnityAction, UnityEvent).
// No pointer events are generated: the host or the scripts call the handlers themselves.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { }
    public interface IPointerExitHandler : IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 scrollDelta { get; set; }
        public int clickCount { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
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

        /// <summary>Finds nothing (no UI geometry is simulated): the list is only cleared.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Listeners are called in the order added; Invoke works on a copy of the list.
    /// Instantiate gives a cloned component a new, empty event.</summary>
    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in m_Listeners.ToArray()) a(); }
    }

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Listeners.ToArray()) a(arg0); }
    }
}
