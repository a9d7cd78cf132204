// Stand-in for the Unity engine: built-in components and assets of UnityEngine (Camera, Canvas,
// CanvasGroup, Renderer, SpriteRenderer, Animator, AudioSource, Light, Collider2D, BoxCollider2D,
// Physics2D, textures, sprites, materials, TextAsset, AudioClip, WWW, LayerMask, SortingLayer,
// RectTransformUtility), plus UnityEngine.Audio, UnityEngine.Analytics and
// UnityStandardAssets.ImageEffects. Nothing draws or plays: components keep the values given to them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // ---------------------------------------------------------------- camera and canvas

    /// <summary>Screen and world coordinates are the same: ScreenToWorldPoint is the identity. The screen
    /// is 1920x1080.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera (on an active object) tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Engine.ActiveComponents<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / 1920f, position.y / 1080f, position.z); }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public float planeDistance = 100f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    // ---------------------------------------------------------------- rendering

    /// <summary>material and sharedMaterial are the same slot here (no per-renderer copy).</summary>
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material m_Material;
        int m_SortingLayerID;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return SortingLayer.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayer.NameToID(value); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Light : Behaviour { }

    /// <summary>Sorting layer ids from names: "Default" is 0, other names get 1, 2, ... in first-seen order.</summary>
    public struct SortingLayer
    {
        static readonly List<string> s_Names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            if (name == null) return 0;
            int i = s_Names.IndexOf(name);
            if (i < 0) { s_Names.Add(name); i = s_Names.Count - 1; }
            return i;
        }

        public static string IDToName(int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : "<unknown layer>"; }
    }

    /// <summary>Layers from names: Unity's built-in ones keep their numbers, others get 8, 9, ... in first-seen order.</summary>
    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
        };
        static int s_Next = 8;

        public static int NameToLayer(string layerName)
        {
            if (layerName == null) return -1;
            int l;
            if (!s_Layers.TryGetValue(layerName, out l)) s_Layers[layerName] = l = s_Next++;
            return l;
        }
    }

    // ---------------------------------------------------------------- animation

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>Records parameters, triggers and the played state. Every state is taken to last one
    /// second: normalizedTime = (Time.time - time of Play) * speed + the normalized start time.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();
        public readonly Dictionary<string, int> Integers = new Dictionary<string, int>();
        /// <summary>Names given to SetTrigger, in order.</summary>
        public readonly List<string> Triggers = new List<string>();
        /// <summary>Name (or hash as text) of the last state given to Play; null before any.</summary>
        public string CurrentState;
        double m_PlayTime;
        float m_PlayStart;

        static string NameOf(int id) { return id.ToString(); }

        public void SetBool(string name, bool value) { Bools[name] = value; }
        public void SetBool(int id, bool value) { SetBool(NameOf(id), value); }
        public void SetFloat(string name, float value) { Floats[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(NameOf(id), value); }
        public void SetInteger(string name, int value) { Integers[name] = value; }
        public void SetInteger(int id, int value) { SetInteger(NameOf(id), value); }
        public void SetTrigger(string name) { Triggers.Add(name); }
        public void SetTrigger(int id) { SetTrigger(NameOf(id)); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
            m_PlayTime = Time.s_Time;
            m_PlayStart = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(NameOf(stateNameHash), layer, normalizedTime); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = m_PlayStart + (float)(Time.s_Time - m_PlayTime) * speed };
        }
    }

    /// <summary>Base of state scripts. Nothing runs a state machine here: the methods are only called
    /// by whoever wants to (e.g. a test).</summary>
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // ---------------------------------------------------------------- audio

    public class AudioClip : Object
    {
        /// <summary>Length in seconds (settable here; 0 by default).</summary>
        public float length { get; set; }
    }

    /// <summary>Nothing plays: isPlaying lasts the clip's length in game time (a looping Play: until Stop).
    /// The last clip played is kept in LastPlayedClip.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1f;
        public bool loop;
        public AudioClip LastPlayedClip;
        double m_PlayingUntil = double.NegativeInfinity;

        public bool isPlaying { get { return Time.s_Time < m_PlayingUntil; } }

        public void Play()
        {
            LastPlayedClip = clip;
            m_PlayingUntil = clip == null ? double.NegativeInfinity : loop ? double.PositiveInfinity : Time.s_Time + clip.length;
        }

        public void Stop() { m_PlayingUntil = double.NegativeInfinity; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            LastPlayedClip = clip;
            if (clip != null) m_PlayingUntil = Math.Max(isPlaying ? m_PlayingUntil : double.NegativeInfinity, Time.s_Time + clip.length);
        }
    }

    // ---------------------------------------------------------------- 2D physics

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    /// <summary>Raycast is a point test at the origin: the enabled BoxCollider2D (on an active object)
    /// whose scaled box contains it, the lowest world z winning.</summary>
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            BoxCollider2D best = null;
            float bestZ = float.PositiveInfinity;
            foreach (BoxCollider2D b in Engine.ActiveComponents<BoxCollider2D>())
            {
                if (!b.enabled) continue;
                Vector3 p = b.transform.position, s = b.transform.lossyScale;
                float hw = Math.Abs(b.size.x * s.x) / 2f, hh = Math.Abs(b.size.y * s.y) / 2f;
                if (origin.x < p.x - hw || origin.x > p.x + hw || origin.y < p.y - hh || origin.y > p.y + hh) continue;
                if (best == null || p.z < bestZ) { best = b; bestZ = p.z; }
            }
            return best == null ? new RaycastHit2D() : new RaycastHit2D { collider = best };
        }
    }

    // ---------------------------------------------------------------- textures, sprites, materials, text

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class MovieTexture : Texture
    {
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }

    public class Material : Object { }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    // ---------------------------------------------------------------- WWW

    /// <summary>Legacy loader: a file:// URL or local path is read at once (other URLs fail: no network).
    /// An image gives a texture of its size, any other file an 8x8 one.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        // Done from the next frame on, as a real request is, so a retry loop waits a frame each time.
        private readonly int _readyFrame = Time.s_FrameCount + 1;
        public bool isDone { get { return Time.s_FrameCount >= _readyFrame; } }
        public string error { get; private set; }
        public Texture2D texture { get; private set; }
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url)
        {
            string path = url;
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) path = new Uri(url).LocalPath;
                else if (url.Contains("://")) { error = "Cannot connect to destination host"; return; }
                if (!File.Exists(path)) { error = "Couldn't open file " + path; return; }
                string ext = Path.GetExtension(path).ToLowerInvariant();
                texture = ext == ".png" || ext == ".jpg" || ext == ".jpeg" ? Resources.ReadTexture(path) : new Texture2D(8, 8);
            }
            catch (Exception e) { error = e.Message; }
        }

        /// <summary>Nothing is held open here; the request's texture is dropped.</summary>
        public void Dispose() { texture = null; }
    }

    // ---------------------------------------------------------------- UI helpers

    public static class RectTransformUtility
    {
        /// <summary>Always true: the local point is the screen point minus the rect's world position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.position;
            localPoint = new Vector2(screenPoint.x - p.x, screenPoint.y - p.y);
            return true;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    /// <summary>CustomEvent records each call (name and a copy of the data) in SentEvents.</summary>
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> SentEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            IDictionary<string, object> copy = eventData == null ? null : new Dictionary<string, object>(eventData);
            SentEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, copy));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.MonoBehaviour { }
}
