using System;
using System.Collections.Generic;

/// <summary>
/// Event bus: listeners are registered per event class and called when an event of exactly that
/// class is raised. A listener already registered for the class is not added again.
/// </summary>
public class Events
{
    public delegate void EventDelegate<T>(T e) where T : GameEvent;

    private static Events _instance;

    public static Events Instance
    {
        get
        {
            if (_instance == null)
                _instance = new Events();
            return _instance;
        }
    }

    private readonly Dictionary<Type, Delegate> _listeners = new Dictionary<Type, Delegate>();
    private readonly Dictionary<Type, Action<Delegate, GameEvent>> _callers = new Dictionary<Type, Action<Delegate, GameEvent>>();

    public void AddListener<T>(EventDelegate<T> listener) where T : GameEvent
    {
        Delegate current;
        _listeners.TryGetValue(typeof(T), out current);
        if (current != null && Array.IndexOf(current.GetInvocationList(), listener) >= 0)
            return;
        _listeners[typeof(T)] = Delegate.Combine(current, listener);
        _callers[typeof(T)] = (d, e) => ((EventDelegate<T>)d)((T)e);
    }

    /// <summary>
    /// Removes a listener equal to the given one (same method on the same target).
    /// </summary>
    public void RemoveListener<T>(EventDelegate<T> listener) where T : GameEvent
    {
        Delegate current;
        if (!_listeners.TryGetValue(typeof(T), out current))
            return;
        current = Delegate.Remove(current, listener);
        if (current == null)
            _listeners.Remove(typeof(T));
        else
            _listeners[typeof(T)] = current;
    }

    public void Raise(GameEvent e)
    {
        Delegate listeners;
        if (_listeners.TryGetValue(e.GetType(), out listeners))
            _callers[e.GetType()](listeners, e);
    }
}
