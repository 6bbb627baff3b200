// Stand-in for the Unity engine (UnityEngine.dll), which can't run here. What a renderer, a mixer
// and an animator would do is only held, so that the host and the tests can read it; the camera,
// screen, input and WWW do their plain jobs.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes the width and height from a PNG's header; no pixels are decoded.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || Encoding.ASCII.GetString(data, 12, 4) != "IHDR") return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    /// <summary>A blank placeholder: a size only.</summary>
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }

        internal Vector2 WorldSize { get { return rect.size / pixelsPerUnit; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Material source) { m_floats = new Dictionary<string, float>(source.m_floats); }

        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public float GetFloat(string name) { float v; return m_floats.TryGetValue(name, out v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material = new Material();

        public Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Vector3 s = transform.lossyScale;
                Vector2 size = sprite.WorldSize;
                // The box is centred on the transform's position and ignores rotation, unlike
                // Unity, whose world bounds follow the sprite's pivot and rotation.
                return new Bounds(transform.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0f));
            }
        }

        internal override void OnCopied(Func<object, object> remap) { material = new Material(material); }
    }

    public class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public bool isPlaying;
        /// <summary>Every clip started, in order.</summary>
        public List<AudioClip> played = new List<AudioClip>();

        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where it turns false once the
        /// clip ends.
        /// </summary>
        public void Play() { played.Add(clip); isPlaying = true; }
        /// <summary>
        /// The delay is ignored and the clip counts as started at once, unlike Unity, which waits
        /// that many seconds.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { played.Add(oneShot); }
        public void Stop() { isPlaying = false; }

        internal override void OnCopied(Func<object, object> remap) { played = new List<AudioClip>(); }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying;
        /// <summary>
        /// Nothing clears isPlaying here, whereas Unity clears it once the system has finished.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    /// <summary>Remembers the state, parameters and triggers it is given; nothing is animated.</summary>
    public sealed class Animator : Behaviour
    {
        public string state;
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public List<string> triggers = new List<string>();

        /// <summary>
        /// layer and normalizedTime are ignored; Unity uses them to pick the layer and the start
        /// point.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        /// <summary>
        /// Triggers pile up and are never cleared, unlike Unity, where a transition that uses a
        /// trigger resets it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }

        internal override void OnCopied(Func<object, object> remap)
        {
            bools = new Dictionary<string, bool>(bools);
            triggers = new List<string>();
        }
    }

    /// <summary>Records what the editor's scene view would draw when the host calls OnDrawGizmos.</summary>
    public static class Gizmos
    {
        internal static readonly List<string> s_drawn = new List<string>();

        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { s_drawn.Add("line " + from + " " + to + " " + color); }
        public static void DrawWireSphere(Vector3 center, float radius) { s_drawn.Add("sphere " + center + " r" + radius + " " + color); }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    /// <summary>Orthographic: the screen's centre is the camera's x and y, half its height orthographicSize.</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize / (Screen.height / 2f); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            // The camera's rotation is ignored; Unity's projection applies it.
            return new Vector3(Screen.width / 2f + d.x / UnitsPerPixel, Screen.height / 2f + d.y / UnitsPerPixel, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>The pointer as the host set it for this frame.</summary>
    public static class Input
    {
        internal static Vector3 s_nextMousePosition;
        internal static bool s_nextHeld;
        internal static Touch[] s_nextTouches = new Touch[0];
        static Vector3 s_mousePosition;
        static bool s_held, s_wasHeld;
        static Touch[] s_touches = new Touch[0];

        internal static void BeginFrame()
        {
            s_wasHeld = s_held;
            s_held = s_nextHeld;
            s_mousePosition = s_nextMousePosition;
            s_touches = s_nextTouches;
            s_nextTouches = new Touch[0];
        }

        internal static void Reset()
        {
            s_nextMousePosition = s_mousePosition = Vector3.zero;
            s_nextHeld = s_held = s_wasHeld = false;
            s_nextTouches = s_touches = new Touch[0];
        }

        public static Vector3 mousePosition { get { return s_mousePosition; } }
        /// <summary>
        /// Only button 0 can read as held, unlike Unity, which also reports the other mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_held && !s_wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_held && s_wasHeld; }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
    }

    /// <summary>A GET through HttpClient, which takes the default proxy (the environment's http_proxy).</summary>
    public class WWW : CustomYieldInstruction
    {
        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpClient client = new HttpClient())
                    using (HttpResponseMessage response = await client.GetAsync(url))
                    {
                        m_bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    m_error = e.Message;
                }
                m_done = true;
            });
        }

        public bool isDone { get { return m_done; } }
        public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public string error { get { return m_error; } }
        public override bool keepWaiting { get { return !m_done; } }
    }
}
