// Stand-in for the Unity engine: the player loop and its services. Engine (internal) runs the
// lifecycle messages, coroutines, Invoke, Destroy, Instantiate, SendMessage and scene loading;
// EngineHost is the stand-in's own small API for the host (tests, example) to drive frames, input
// and scenes. Also here: Time, Input, Touch, KeyCode, Application, Debug, Random,
// PlayerPrefs, Resources, Cursor and UnityEngine.SceneManagement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's hooks. Step: time; mouse messages; Starts; Update; coroutines; Invokes;
    /// LateUpdate; WaitForEndOfFrame coroutines; due Destroys; input down/up flags cleared.</summary>
    public static class EngineHost
    {
        /// <summary>Destroys every object and resets time, input, PlayerPrefs, Application flags, Random (seed 0)
        /// and Exceptions; registered scenes are kept.</summary>
        public static void Reset() { Engine.Reset(); }
        public static void RegisterScene(string name, Action builder) { Engine.s_Scenes[name] = builder; }
        public static void Step(float deltaTime = 1f / 60f) { Engine.Step(deltaTime); }

        /// <summary>Runs ceil(seconds / deltaTime) frames.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Engine.Step(deltaTime);
        }

        public static void SetMousePosition(Vector3 position) { Input.s_MousePosition = position; }
        public static void PressMouse(int button) { Input.s_MouseHeld[button] = true; Input.s_MouseDown[button] = true; }
        public static void ReleaseMouse(int button) { Input.s_MouseHeld[button] = false; Input.s_MouseUp[button] = true; }
        public static void PressKey(KeyCode key) { Input.s_KeysDown.Add(key); }
        public static void Scroll(Vector2 delta) { Input.s_Scroll = delta; }
        public static void SetTouches(params Touch[] touches) { Input.s_Touches = touches ?? new Touch[0]; }

        public static bool QuitRequested { get { return Application.s_QuitRequested; } }

        /// <summary>Exceptions thrown by scripts inside engine callbacks (messages, coroutines, Invoke,
        /// SendMessage). As in Unity they are logged and the frame goes on; they are also kept here.</summary>
        public static IReadOnlyList<Exception> Exceptions { get { return Engine.s_Exceptions; } }
    }

    internal sealed class InvokeEntry
    {
        public MonoBehaviour Owner;
        public string Method;
        public double Due;
        public int ReadyFrame;
        public bool Cancelled;
    }

    internal sealed class Messages
    {
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit;
    }

    internal static class Engine
    {
        internal const int WaitFrame = 0, WaitSeconds = 1, WaitEndOfFrame = 2, WaitCoroutine = 3;
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<Transform> s_Roots = new List<Transform>();
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static readonly HashSet<GameObject> s_DontDestroy = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly List<Exception> s_Exceptions = new List<Exception>();
        internal static string s_ActiveScene = "";
        internal static bool s_InFrame, s_InEndOfFrame;
        static GameObject s_Hover, s_MousePressed;

        static readonly Dictionary<Type, Messages> s_MessageCache = new Dictionary<Type, Messages>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_MethodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // ------------------------------------------------------------ reflection helpers

        internal static Messages MessagesOf(Type type)
        {
            Messages m;
            if (s_MessageCache.TryGetValue(type, out m)) return m;
            m = new Messages
            {
                Awake = FindMessage(type, "Awake"),
                OnEnable = FindMessage(type, "OnEnable"),
                Start = FindMessage(type, "Start"),
                Update = FindMessage(type, "Update"),
                LateUpdate = FindMessage(type, "LateUpdate"),
                OnDisable = FindMessage(type, "OnDisable"),
                OnDestroy = FindMessage(type, "OnDestroy"),
                OnApplicationQuit = FindMessage(type, "OnApplicationQuit"),
            };
            s_MessageCache[type] = m;
            return m;
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            foreach (MethodInfo m in MethodsNamed(type, name))
                if (m.GetParameters().Length == 0) return m;
            return null;
        }

        /// <summary>Methods of that name declared on the type and its bases below MonoBehaviour, most derived first.</summary>
        internal static MethodInfo[] MethodsNamed(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_MethodCache.TryGetValue(type, out byName)) s_MethodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(AnyInstance))
                    if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
            return byName[name] = list.ToArray();
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            s_Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static object Call(object target, MethodInfo method, object[] args = null)
        {
            try { return method.Invoke(target, args); }
            catch (Exception e) { LogException(e); return null; }
        }

        static bool Alive(Object o) { return (object)o != null && !o.m_Destroyed; }

        // ------------------------------------------------------------ registry

        internal static void RegisterGameObject(GameObject go)
        {
            s_Objects.Add(go);
            s_Roots.Add(go.m_Transform);
        }

        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++) if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i >= 0) list.RemoveAt(i);
        }

        internal static List<Transform> SiblingList(Transform t) { return t.m_Parent != null ? t.m_Parent.m_Children : s_Roots; }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!Alive(go) || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && Alive(c)) yield return c;
            }
        }

        /// <summary>Live components of a type on objects active in the hierarchy, in creation order.</summary>
        internal static List<T> ActiveComponents<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject go in s_Objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                    if (c is T t && !c.m_Destroyed) list.Add(t);
            }
            return list;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (Transform r in s_Roots.ToArray())
                {
                    if (r.m_GameObject.name != first) continue;
                    Transform t = slash < 0 ? r : r.Find(path.Substring(slash + 1));
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (GameObject go in s_Objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        // ------------------------------------------------------------ components and activation

        internal static Component AddComponent(GameObject go, Type type)
        {
            // Unity reports use of a destroyed object with a MissingReferenceException; this stub
            // throws a NullReferenceException instead.
            if (!Alive(go)) throw new NullReferenceException("AddComponent on a destroyed GameObject");
            if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent asking for invalid type " + type.FullName);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(rc.m_Type) == null) AddComponent(go, rc.m_Type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Add(mb);
                Refresh(mb);
            }
            return c;
        }

        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            if (go == null || go.m_Suspended || go.m_Dying) return;
            bool active = go.activeInHierarchy;
            if (!mb.m_Awoken)
            {
                if (!active) return;
                mb.m_Awoken = true;
                Messages msg = MessagesOf(mb.GetType());
                if (msg.Awake != null) Call(mb, msg.Awake);
                if (mb.m_Destroyed || go.m_Dying) return;
                active = go.activeInHierarchy;
            }
            bool should = mb.m_Enabled && active;
            if (should && !mb.m_On)
            {
                mb.m_On = true;
                if (!mb.m_Started && !mb.m_StartQueued) { mb.m_StartQueued = true; s_PendingStart.Add(mb); }
                Messages msg = MessagesOf(mb.GetType());
                if (msg.OnEnable != null) Call(mb, msg.OnEnable);
            }
            else if (!should && mb.m_On)
            {
                mb.m_On = false;
                Messages msg = MessagesOf(mb.GetType());
                if (msg.OnDisable != null) Call(mb, msg.OnDisable);
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb) Refresh(mb);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            bool now = go.activeInHierarchy;
            if (was != now) Propagate(go, now);
        }

        /// <summary>The object's activeInHierarchy became `now`: run the messages on it and below.</summary>
        static void Propagate(GameObject go, bool now)
        {
            if (!Alive(go) || go.m_Suspended || go.m_Dying || go.activeInHierarchy != now) return;
            if (!now) StopCoroutinesOf(go);
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && c.m_GameObject == go) Refresh(mb);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf && child.m_Parent == go.m_Transform) Propagate(child.m_GameObject, now);
        }

        static void StopCoroutinesOf(GameObject go)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.m_Done && (object)c.m_Owner != null && c.m_Owner.m_GameObject == go) Stop(c);
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (t.m_Parent == parent) return;
            if (parent != null && parent.IsChildOf(t)) { Debug.LogError("Cannot make a transform a child of itself or of its own children"); return; }
            GameObject go = t.m_GameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = t.position, scale = t.lossyScale;
            Quaternion rot = t.rotation;
            RemoveRef(SiblingList(t), t);
            t.m_Parent = parent;
            SiblingList(t).Add(t);
            if (worldPositionStays)
            {
                t.m_LocalPosition = parent == null ? pos : parent.InverseTransformPoint(pos);
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                t.m_LocalScale = new Vector3(ps.x != 0 ? scale.x / ps.x : scale.x, ps.y != 0 ? scale.y / ps.y : scale.y, ps.z != 0 ? scale.z / ps.z : scale.z);
                t.m_LocalRotation = parent == null ? rot : Quaternion.Inverse(parent.rotation) * rot;
            }
            t.localPosition = t.m_LocalPosition; // marks hasChanged
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive) Propagate(go, nowActive);
        }

        // ------------------------------------------------------------ destroy

        internal static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Collect(child.m_GameObject, list);
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Dying) return;
            List<GameObject> list = new List<GameObject>();
            Collect(go, list);
            foreach (GameObject g in list) g.m_Dying = true;
            foreach (GameObject g in list)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_On)
                    {
                        mb.m_On = false;
                        Messages msg = MessagesOf(mb.GetType());
                        if (msg.OnDisable != null) Call(mb, msg.OnDisable);
                    }
            foreach (GameObject g in list)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken)
                    {
                        Messages msg = MessagesOf(mb.GetType());
                        if (msg.OnDestroy != null) Call(mb, msg.OnDestroy);
                    }
            RemoveRef(SiblingList(go.m_Transform), go.m_Transform);
            foreach (GameObject g in list)
            {
                foreach (Component c in g.m_Components.ToArray()) Forget(c);
                g.m_Destroyed = true;
                RemoveRef(s_Objects, g);
                s_DontDestroy.Remove(g);
                if (s_Hover == g) s_Hover = null;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_On)
                {
                    mb.m_On = false;
                    Messages msg = MessagesOf(mb.GetType());
                    if (msg.OnDisable != null) Call(mb, msg.OnDisable);
                }
                if (mb.m_Awoken && !mb.m_Destroyed)
                {
                    Messages msg = MessagesOf(mb.GetType());
                    if (msg.OnDestroy != null) Call(mb, msg.OnDestroy);
                }
            }
            if (c.m_GameObject != null) RemoveRef(c.m_GameObject.m_Components, c);
            Forget(c);
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.m_On = false;
                RemoveRef(s_Behaviours, mb);
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!Alive(go)) return;
            s_DontDestroy.Add(go.m_Transform.root.m_GameObject);
        }

        // ------------------------------------------------------------ instantiate

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcRoot == null) return original.CloneAsset();

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> sources = new List<GameObject>();
            Collect(srcRoot, sources);
            List<GameObject> clones = new List<GameObject>();
            foreach (GameObject src in sources)
            {
                GameObject dst = new GameObject(src.name);
                dst.m_Suspended = true;
                dst.m_ActiveSelf = src.m_ActiveSelf;
                dst.tag = src.tag;
                dst.layer = src.layer;
                CopyTransform(src.m_Transform, dst.m_Transform);
                map[src] = dst;
                map[src.m_Transform] = dst.m_Transform;
                clones.Add(dst);
            }
            // Links the clone hierarchy (the clone root stays a root for now).
            for (int i = 1; i < sources.Count; i++)
            {
                Transform child = clones[i].m_Transform;
                Transform p = (Transform)map[sources[i].m_Transform.m_Parent];
                RemoveRef(s_Roots, child);
                child.m_Parent = p;
                p.m_Children.Add(child);
            }
            // Components: created first, fields copied once every clone exists.
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            for (int i = 0; i < sources.Count; i++)
                foreach (Component c in sources[i].m_Components)
                {
                    if (c is Transform || c.m_Destroyed) continue;
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.m_GameObject = clones[i];
                    clones[i].m_Components.Add(copy);
                    if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                    map[c] = copy;
                    pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                }
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);

            GameObject root = clones[0];
            root.name = srcRoot.name + "(Clone)";
            Transform rt = root.m_Transform;
            rt.position = placed ? position : srcRoot.m_Transform.position;
            rt.rotation = placed ? rotation : srcRoot.m_Transform.rotation;
            foreach (GameObject g in clones) g.m_Suspended = false;
            foreach (KeyValuePair<Component, Component> p in pairs)
                if (p.Value is MonoBehaviour mb) s_Behaviours.Add(mb);
            if (root.activeInHierarchy) Propagate(root, true);
            return (Object)map[original];
        }

        static void CopyTransform(Transform src, Transform dst)
        {
            dst.m_LocalPosition = src.m_LocalPosition;
            dst.m_LocalRotation = src.m_LocalRotation;
            dst.m_LocalScale = src.m_LocalScale;
            if (src is RectTransform s && dst is RectTransform d)
            {
                d.m_SizeDelta = s.m_SizeDelta;
                d.m_AnchorMin = s.m_AnchorMin;
                d.m_AnchorMax = s.m_AnchorMax;
                d.m_Pivot = s.m_Pivot;
            }
        }

        /// <summary>
        /// Every instance field of the script's own classes is copied, private and non-serialized
        /// ones included, whereas Unity's Instantiate copies only serialized fields and leaves the
        /// rest at their initial values; a private counter or cached reference therefore carries
        /// over to the clone here.
        /// </summary>
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                {
                    // Delegates (and events) are not copied, as Unity does not serialize them: the clone keeps its own.
                    if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            // A UnityEvent field gets a new empty event of the same type, so listeners set up as
            // persistent calls on the original are lost, unlike Unity, which copies them;
            // listeners added at run time are dropped in both.
            if (v is UnityEngine.Events.UnityEventBase ev) return Activator.CreateInstance(ev.GetType(), true);
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType)
            {
                Type def = type.GetGenericTypeDefinition();
                if (def == typeof(List<>))
                {
                    IList copy = (IList)Activator.CreateInstance(type);
                    foreach (object e in (IList)v) copy.Add(Remap(e, map));
                    return copy;
                }
                // Dictionaries are copied entry by entry, with keys and values remapped, while
                // Unity does not serialize dictionaries, so a Unity clone gets only the field's
                // initial value.
                if (def == typeof(Dictionary<,>))
                {
                    IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                    foreach (DictionaryEntry e in (IDictionary)v) copy[Remap(e.Key, map)] = Remap(e.Value, map);
                    return copy;
                }
            }
            // Any other reference, such as an instance of a plain serializable class, is shared by
            // the original and the clone, whereas Unity gives the clone its own deep copy; strings
            // and value types behave the same either way.
            return v;
        }

        // ------------------------------------------------------------ messages by name

        /// <summary>To the object alone, or with broadcast to it and its children.</summary>
        internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
        {
            List<GameObject> targets = new List<GameObject>();
            if (broadcast) CollectActive(go, targets);
            else if (go.activeInHierarchy) targets.Add(go);
            bool received = false;
            foreach (GameObject g in targets)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && CallByName(mb, name, arg, hasArg)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static void CollectActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeInHierarchy) return;
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) CollectActive(child.m_GameObject, list);
        }

        /// <summary>Calls the named method: with the argument when it takes one parameter, without when it takes none.</summary>
        internal static bool CallByName(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo best = null;
            foreach (MethodInfo m in MethodsNamed(mb.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { best = m; break; }
                if (ps.Length == 0 && best == null) best = m;
                if (ps.Length == 1 && !hasArg && best == null) best = m;
            }
            if (best == null) return false;
            ParameterInfo[] bp = best.GetParameters();
            object[] args = null;
            if (bp.Length == 1)
            {
                Type pt = bp[0].ParameterType;
                args = new[] { hasArg ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            Call(mb, best, args);
            return true;
        }

        // ------------------------------------------------------------ coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!Alive(owner) || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner.m_GameObject != null ? owner.m_GameObject.name : "") + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static Coroutine StartCoroutineByName(MonoBehaviour owner, string methodName, object value)
        {
            foreach (MethodInfo m in MethodsNamed(owner.GetType(), methodName))
            {
                if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length > 1) continue;
                object[] args = ps.Length == 0 ? null : new[] { value };
                IEnumerator routine;
                try { routine = (IEnumerator)m.Invoke(owner, args); }
                catch (Exception e) { LogException(e); return null; }
                return StartCoroutine(owner, routine);
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        /// <summary>Runs the coroutine until its next yield that waits.</summary>
        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(c); return; }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds w)
                {
                    c.m_Wait = WaitSeconds;
                    c.m_ResumeTime = Time.s_Time + w.m_Seconds;
                    c.m_ReadyFrame = Time.s_FrameCount + 1;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    c.m_Wait = WaitEndOfFrame;
                    c.m_ReadyFrame = s_InFrame && !s_InEndOfFrame ? Time.s_FrameCount : Time.s_FrameCount + 1;
                    return;
                }
                if (y is Coroutine other)
                {
                    if (other.m_Done) continue;
                    c.m_Wait = WaitCoroutine;
                    c.m_WaitFor = other;
                    (other.m_Waiters ?? (other.m_Waiters = new List<Coroutine>())).Add(c);
                    return;
                }
                if (y is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = WaitFrame;
                c.m_ReadyFrame = Time.s_FrameCount + 1;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            Stop(c);
            if (c.m_Waiters == null) return;
            foreach (Coroutine w in c.m_Waiters.ToArray())
                if (!w.m_Done && w.m_Wait == WaitCoroutine && w.m_WaitFor == c) { w.m_WaitFor = null; Advance(w); }
        }

        static void Stop(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner && !routine.m_Done) Stop(routine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (ReferenceEquals(c.m_Owner, owner)) Stop(c);
        }

        // ------------------------------------------------------------ invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.s_Time + Math.Max(0f, time), ReadyFrame = Time.s_FrameCount + 1 });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method)) { e.Cancelled = true; s_Invokes.Remove(e); }
        }

        // ------------------------------------------------------------ frame

        internal static void Step(float dt)
        {
            if (s_InFrame) throw new InvalidOperationException("EngineHost.Step called inside a frame");
            s_InFrame = true;
            try
            {
                Time.s_FrameCount++;
                Time.s_DeltaTime = dt;
                Time.s_Time += Time.s_DeltaTime;

                MouseEvents();
                RunStarts();

                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (!mb.m_On || !mb.m_Started || mb.m_Destroyed) continue;
                    Messages msg = MessagesOf(mb.GetType());
                    if (msg.Update != null) Call(mb, msg.Update);
                }

                foreach (Coroutine c in s_Coroutines.ToArray())
                {
                    if (c.m_Done || Time.s_FrameCount < c.m_ReadyFrame) continue;
                    if (c.m_Wait == WaitFrame || (c.m_Wait == WaitSeconds && Time.s_Time >= c.m_ResumeTime - 1e-5)) Advance(c);
                }

                foreach (InvokeEntry e in s_Invokes.ToArray())
                {
                    if (e.Cancelled || Time.s_FrameCount < e.ReadyFrame || Time.s_Time < e.Due - 1e-5) continue;
                    if (!Alive(e.Owner)) { s_Invokes.Remove(e); continue; }
                    e.Cancelled = true;
                    s_Invokes.Remove(e);
                    // CallByName is called without an argument, so a method with one parameter is
                    // still found and receives null or its type's default value, while Unity's
                    // Invoke calls only methods without parameters and logs this error otherwise.
                    if (!CallByName(e.Owner, e.Method, null, false))
                        Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                }

                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (!mb.m_On || !mb.m_Started || mb.m_Destroyed) continue;
                    Messages msg = MessagesOf(mb.GetType());
                    if (msg.LateUpdate != null) Call(mb, msg.LateUpdate);
                }

                s_InEndOfFrame = true;
                foreach (Coroutine c in s_Coroutines.ToArray())
                    if (!c.m_Done && c.m_Wait == WaitEndOfFrame && Time.s_FrameCount >= c.m_ReadyFrame) Advance(c);

                List<Object> due = new List<Object>();
                for (int i = 0; i < s_PendingDestroy.Count; i++)
                {
                    if (s_PendingDestroy[i].Value > Time.s_Time + 1e-5) continue;
                    due.Add(s_PendingDestroy[i].Key);
                    s_PendingDestroy.RemoveAt(i--);
                }
                foreach (Object o in due) DestroyNow(o);
            }
            finally
            {
                s_InFrame = false;
                s_InEndOfFrame = false;
                Input.EndFrame();
            }
        }

        static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started) continue;
                    if (!mb.m_On) continue; // queued again by the next OnEnable
                    mb.m_Started = true;
                    Messages msg = MessagesOf(mb.GetType());
                    if (msg.Start == null) continue;
                    object r = Call(mb, msg.Start);
                    if (r is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
        }

        /// <summary>OnMouseEnter/OnMouseExit/OnMouseDown/OnMouseUp on the object whose 2D collider is
        /// under the mouse (Physics2D.Raycast at the mouse position; the camera maps screen to world as the identity).</summary>
        static void MouseEvents()
        {
            RaycastHit2D hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero);
            GameObject over = hit.collider != null ? hit.collider.gameObject : null;
            if (!ReferenceEquals(s_Hover, over))
            {
                GameObject old = s_Hover;
                s_Hover = over;
                if (Alive(old)) SendMouse(old, "OnMouseExit");
                if (over != null) SendMouse(over, "OnMouseEnter");
            }
            if (Input.GetMouseButtonDown(0) && over != null) { s_MousePressed = over; SendMouse(over, "OnMouseDown"); }
            if (Input.GetMouseButtonUp(0) && Alive(s_MousePressed))
            {
                GameObject pressed = s_MousePressed;
                s_MousePressed = null;
                SendMouse(pressed, "OnMouseUp");
            }
        }

        static void SendMouse(GameObject go, string name)
        {
            if (!Alive(go) || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_On && FindMessage(mb.GetType(), name) != null) CallByName(mb, name, null, false);
        }

        internal static void ApplicationQuit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) continue;
                Messages msg = MessagesOf(mb.GetType());
                if (msg.OnApplicationQuit != null) Call(mb, msg.OnApplicationQuit);
            }
        }

        // ------------------------------------------------------------ scenes and reset

        internal static void LoadScene(string name)
        {
            Action builder;
            if (name == null || !s_Scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered with EngineHost.RegisterScene");
                return;
            }
            foreach (Transform root in s_Roots.ToArray())
                if (!s_DontDestroy.Contains(root.m_GameObject)) DestroyNow(root.m_GameObject);
            s_ActiveScene = name;
            builder?.Invoke();
        }

        internal static void Reset()
        {
            for (int guard = 0; guard < 100 && s_Objects.Count > 0; guard++)
            {
                foreach (Transform root in s_Roots.ToArray()) DestroyNow(root.m_GameObject);
                foreach (GameObject go in s_Objects.ToArray()) DestroyNow(go);
            }
            s_Objects.Clear();
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_DontDestroy.Clear();
            s_Exceptions.Clear();
            s_ActiveScene = "";
            s_Hover = null;
            s_MousePressed = null;
            Time.s_Time = 0;
            Time.s_DeltaTime = 0f;
            Time.s_FrameCount = 0;
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Application.isEditor = false;
            Application.s_QuitRequested = false;
            Random.InitState(0);
            Resources.s_Cache.Clear();
            UnityEngine.Analytics.Analytics.SentEvents.Clear();
        }
    }

    // ---------------------------------------------------------------- Time

    public static class Time
    {
        internal static double s_Time;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;

        public static float time { get { return (float)s_Time; } }
        /// <summary>
        /// This is whatever the host passed to Step, with no time scale and no upper limit, unlike
        /// Unity, which scales deltaTime and caps it by Time.maximumDeltaTime.
        /// </summary>
        public static float deltaTime { get { return s_DeltaTime; } }
    }

    // ---------------------------------------------------------------- Input

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>Input state set by the host through EngineHost; down/up flags and the wheel delta
    /// last until the end of the next frame.</summary>
    public static class Input
    {
        internal static Vector3 s_MousePosition;
        internal static Vector2 s_Scroll;
        internal static bool[] s_MouseHeld = new bool[7], s_MouseDown = new bool[7], s_MouseUp = new bool[7];
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        internal static Touch[] s_Touches = new Touch[0];

        internal static void EndFrame()
        {
            Array.Clear(s_MouseDown, 0, s_MouseDown.Length);
            Array.Clear(s_MouseUp, 0, s_MouseUp.Length);
            s_KeysDown.Clear();
            s_Scroll = Vector2.zero;
        }

        internal static void Reset()
        {
            EndFrame();
            Array.Clear(s_MouseHeld, 0, s_MouseHeld.Length);
            s_MousePosition = Vector3.zero;
            s_Touches = new Touch[0];
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static Vector2 mouseScrollDelta { get { return s_Scroll; } }
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetMouseButton(int button) { return s_MouseHeld[button]; }
        public static bool GetMouseButtonDown(int button) { return s_MouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return s_MouseUp[button]; }

        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
    }

    // ---------------------------------------------------------------- Application, Debug, Random

    public static class Application
    {
        internal static bool s_QuitRequested;

        /// <summary>Settable by the host; false by default.</summary>
        public static bool isEditor { get; set; }
        /// <summary>
        /// This is always true, even when the host sets isEditor, whereas a Unity editor script
        /// running outside Play mode sees false.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        /// <summary>Records the request (EngineHost.QuitRequested) and, the first time, sends
        /// OnApplicationQuit to the scripts of active objects. Nothing stops.</summary>
        public static void Quit()
        {
            if (s_QuitRequested) return;
            s_QuitRequested = true;
            Engine.ApplicationQuit();
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Output goes to the console as plain text: Log to standard output, the others to standard
        /// error with a Warning, Error or Exception prefix; nothing reaches a Unity log file or log
        /// callbacks.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    /// <summary>System.Random, seeded with 0 by EngineHost.Reset and reseeded by InitState.</summary>
    public static class Random
    {
        static System.Random s_Random = new System.Random(0);

        public static void InitState(int seed) { s_Random = new System.Random(seed); }
        public static float value { get { return (float)s_Random.NextDouble(); } }
        /// <summary>
        /// NextDouble is below 1, so max is reached only through float rounding, whereas Unity's
        /// float Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return min >= max ? min : s_Random.Next(min, max); }
    }

    // ---------------------------------------------------------------- PlayerPrefs (in memory)

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static string GetString(string key, string defaultValue) { object v; return s_Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static void DeleteKey(string key) { s_Values.Remove(key); }
        public static void DeleteAll() { s_Values.Clear(); }
        /// <summary>
        /// Values live only in the static dictionary, so they are lost when the process ends and
        /// are cleared by EngineHost.Reset, whereas Unity's Save writes them to persistent storage.
        /// </summary>
        public static void Save() { }
    }

    // ---------------------------------------------------------------- Resources

    /// <summary>Reads the Resources folder beside the build (paths without extension): text files load as TextAsset,
    /// images as Sprite; the same file gives the same object on every load.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string s_Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] s_TextExt = { ".txt", ".xml", ".json", ".csv", ".bytes" };
        static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string file in Candidates(path))
            {
                Object o = LoadFile(file, systemTypeInstance);
                if (o != null) return o;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            string dir = Path.Combine(s_Root, path.Replace('/', Path.DirectorySeparatorChar));
            IEnumerable<string> files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories) : Candidates(path);
            List<string> sorted = new List<string>(files);
            sorted.Sort(StringComparer.Ordinal);
            foreach (string file in sorted)
            {
                Object o = LoadFile(file, systemTypeInstance);
                if (o != null) list.Add(o);
            }
            return list.ToArray();
        }

        static List<string> Candidates(string path)
        {
            List<string> result = new List<string>();
            string full = Path.Combine(s_Root, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return result;
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) result.Add(f);
            result.Sort(StringComparer.Ordinal);
            return result;
        }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (Array.IndexOf(s_TextExt, ext) >= 0)
            {
                if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
                return Cached(file + "|text", () => new TextAsset(File.ReadAllText(file)) { name = name });
            }
            // An image loads only as a Sprite created with just a name, and only when the
            // requested type accepts a Sprite, whereas in Unity an image's main asset is a
            // Texture2D, which Load(path) returns and Load<Texture2D> finds.
            if (Array.IndexOf(s_ImageExt, ext) >= 0 && type.IsAssignableFrom(typeof(Sprite)))
                return Cached(file + "|sprite", () => new Sprite { name = name });
            return null;
        }

        static Object Cached(string key, Func<Object> make)
        {
            Object o;
            if (s_Cache.TryGetValue(key, out o) && o) return o;
            return s_Cache[key] = make();
        }

        /// <summary>A texture named after the file, sized from the PNG or JPEG header (1x1 if unknown).</summary>
        internal static Texture2D ReadTexture(string file)
        {
            byte[] d = File.ReadAllBytes(file);
            int w = 1, h = 1;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            }
            else if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    int marker = d[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3) { h = (d[i + 5] << 8) | d[i + 6]; w = (d[i + 7] << 8) | d[i + 8]; break; }
                    i += 2 + ((d[i + 2] << 8) | d[i + 3]);
                }
            }
            return new Texture2D(w, h) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }

    // ---------------------------------------------------------------- Cursor

    public enum CursorMode { Auto = 0 }

    public static class Cursor
    {
        /// <summary>
        /// The body is empty: the cursor does not change and nothing is recorded, unlike Unity,
        /// which replaces the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>LoadScene runs at once: destroys the roots not kept by DontDestroyOnLoad, then runs the
    /// registered builder. An unknown name logs an error.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.s_ActiveScene }; }
    }
}
