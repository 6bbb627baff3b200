// Stand-in for the Unity engine (UnityEngine.dll), which can't run here: the host's side of it, what
// the Unity player and editor would do. The example host and the tests register the scenes, feed the
// input, step the frames and read what a screen would show.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Adds a scene to the build, in build order; its builder makes the scene's objects.</summary>
        public static void AddScene(string name, Action build)
        {
            Engine.s_scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Makes the object and its children an asset: no messages, not found, kept across loads.</summary>
        public static T MarkPrefab<T>(T obj) where T : Object
        {
            Engine.MarkPrefab(obj as GameObject ?? ((Component)(Object)obj).gameObject);
            return obj;
        }

        public static void Step() { Engine.Frame(FrameTime); }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Step();
        }

        /// <summary>
        /// The mouse as it is from the next frame on, in screen points. A press that is not on a button
        /// leaves nothing selected, as the event system does.
        /// </summary>
        public static void SetMouse(Vector2 position, bool held)
        {
            if (held && !Input.s_nextHeld) EventSystem.s_selected = null;
            Input.s_nextMousePosition = position;
            Input.s_nextHeld = held;
        }

        /// <summary>The touches of the next frame only.</summary>
        public static void SetTouches(params Touch[] touches) { Input.s_nextTouches = touches; }

        /// <summary>
        /// The mouse goes down and up at the centre of the active button of that name over two frames, the
        /// EventSystem selects it, and its onClick runs when it is interactable and shown. False when it was not.
        /// </summary>
        public static bool Press(string name)
        {
            GameObject go = GameObject.Find(name);
            Button button = go == null ? null : go.GetComponent<Button>();
            if (button == null) throw new ArgumentException("No active button named " + name);
            Vector2 at = go.transform.position;
            SetMouse(at, true);
            EventSystem.s_selected = go;
            Step();
            bool clicks = button && button.enabled && button.interactable && Shown(go);
            SetMouse(at, false);
            if (clicks) button.onClick.Invoke();
            Step();
            return clicks;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetDataPath(string path)
        {
            Application.s_persistentDataPath = path;
            PlayerPrefs.s_path = null;
        }

        /// <summary>Active and not scaled to nothing on x or y, as the panels hide by a scale tween to 0.</summary>
        static bool Shown(GameObject go)
        {
            Vector3 scale = go.transform.lossyScale;
            return go.activeInHierarchy && scale.x != 0f && scale.y != 0f;
        }

        /// <summary>Each shown, enabled Text by its object's name (a repeated name gets #2, #3…), in scene order.</summary>
        public static List<KeyValuePair<string, string>> Texts()
        {
            List<KeyValuePair<string, string>> texts = new List<KeyValuePair<string, string>>();
            Dictionary<string, int> seen = new Dictionary<string, int>();
            foreach (GameObject go in Engine.s_objects)
            {
                Text t = go.GetComponent<Text>();
                if (t == null || !t.enabled || !Shown(go)) continue;
                int n;
                seen[go.name] = n = seen.TryGetValue(go.name, out n) ? n + 1 : 1;
                texts.Add(new KeyValuePair<string, string>(n == 1 ? go.name : go.name + "#" + n, t.text));
            }
            return texts;
        }

        /// <summary>What a screen would show: the scene, each visible sprite on screen, each shown text.</summary>
        public static string Describe()
        {
            StringBuilder sb = new StringBuilder("scene " + Application.loadedLevelName + "\n");
            Camera camera = Camera.main;
            foreach (GameObject go in Engine.s_objects)
            {
                SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
                if (camera == null || sr == null || !sr.enabled || sr.sprite == null || !Shown(go)) continue;
                Vector3 p = camera.WorldToScreenPoint(go.transform.position);
                if (p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
                    sb.AppendFormat("sprite {0} at {1:F0} {2:F0}\n", go.name, p.x, p.y);
            }
            foreach (KeyValuePair<string, string> t in Texts()) sb.AppendFormat("text {0}: {1}\n", t.Key, t.Value);
            return sb.ToString();
        }

        /// <summary>Calls OnDrawGizmos on every script of the active objects and returns what they drew.</summary>
        public static List<string> DrawGizmos()
        {
            Gizmos.s_drawn.Clear();
            foreach (GameObject go in Engine.s_objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components.ToArray())
                        if (c is MonoBehaviour) Engine.Send((MonoBehaviour)c, "OnDrawGizmos");
            return new List<string>(Gizmos.s_drawn);
        }

        /// <summary>Destroys everything and puts the engine back as a new run finds it.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Physics2D.Reset();
            Input.Reset();
            Time.timeScale = 1f;
            Time.s_time = Time.s_fixedPending = 0f;
            Random.s_random = new System.Random(0);
            EventSystem.s_selected = null;
            SetScreen(1280, 720);
            SetDataPath(null);
        }
    }
}
