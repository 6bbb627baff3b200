// Stand-in for the Unity engine (UnityEngine.dll), which can't run here: the frame loop, messages,
// coroutines, Instantiate and Destroy, scene loading, Time, Application, PlayerPrefs and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        internal static int s_loadedLevel = -1;
        internal static int s_pendingLoad = -1;
        internal static int s_frame;
        static bool s_anyLoaded;
        static bool s_building;
        static readonly List<MonoBehaviour> s_heldAwake = new List<MonoBehaviour>();
        static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Coroutine> s_invokes = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        internal static void Register(GameObject go) { s_objects.Add(go); }

        /// <summary>A message method of that name and parameter count, the most derived one, private ones included.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.FullName + "." + name + "/" + parameterCount;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == parameterCount) { found = m; break; }
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls the message if the script has it; an exception is logged, as Unity does, and the frame goes on.</summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken && !c.m_destroyed) Send((MonoBehaviour)c, message, arg);
        }

        internal static void TryAwake(MonoBehaviour b)
        {
            if (b.m_awoken || b.m_destroyed || b.gameObject.m_isPrefab) return;
            if (s_building) { s_heldAwake.Add(b); return; }
            if (!b.gameObject.activeInHierarchy) return;
            b.m_awoken = true;
            // Only Awake is sent here; Unity sends OnEnable to an enabled script straight after
            // its Awake, and nothing in this method does that.
            Send(b, "Awake");
        }

        internal static void AwakeHierarchy(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour) TryAwake((MonoBehaviour)c);
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) AwakeHierarchy(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (GameObject go in s_objects.ToArray())
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.m_awoken && !b.m_destroyed && b.enabled && go.activeInHierarchy) yield return b;
                }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Running())
                if (!b.m_started) { b.m_started = true; Send(b, "Start"); }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Running())
                if (b.m_started) Send(b, message);
        }

        /// <summary>One frame in Unity's order.</summary>
        internal static void Frame(float unscaledDeltaTime)
        {
            s_frame++;
            Time.s_unscaledDeltaTime = unscaledDeltaTime;
            Time.s_deltaTime = unscaledDeltaTime * Time.timeScale;
            Time.s_time += Time.s_deltaTime;
            Input.BeginFrame();
            RunStarts();
            Time.s_fixedPending += Time.s_deltaTime;
            // Catch-up has no cap: a long frame runs as many fixed steps as fit in it, whereas
            // Unity first clamps the frame's time to Time.maximumDeltaTime.
            while (Time.s_fixedPending >= Time.fixedDeltaTime - 1e-5f)
            {
                Time.s_fixedPending -= Time.fixedDeltaTime;
                Time.s_inFixed = true;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.s_inFixed = false;
            }
            RunStarts();
            Broadcast("Update");
            RunCoroutines();
            RunInvokes();
            Broadcast("LateUpdate");
            ProcessDestroys();
            if (s_pendingLoad >= 0) LoadNow();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
            if (Advance(co)) s_coroutines.Add(co);
            return co;
        }

        /// <summary>Runs the coroutine to its next yield; false once it has ended.</summary>
        static bool Advance(Coroutine co)
        {
            try
            {
                if (!co.m_routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            object yielded = co.m_routine.Current;
            // Only WaitForSeconds and CustomYieldInstruction are waited on, so any other yield, a
            // nested Coroutine included, resumes on the next frame; Unity holds a coroutine that
            // yields another Coroutine until that one ends.
            co.m_resumeAt = yielded is WaitForSeconds ? Time.time + ((WaitForSeconds)yielded).m_Seconds : 0f;
            co.m_waitFor = yielded as CustomYieldInstruction;
            co.m_frame = s_frame;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co.m_owner || !co.m_owner.gameObject.activeInHierarchy) { s_coroutines.Remove(co); continue; }
                if (co.m_frame == s_frame || Time.time < co.m_resumeAt || (co.m_waitFor != null && co.m_waitFor.keepWaiting)) continue;
                if (!Advance(co)) s_coroutines.Remove(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            s_invokes.Add(new Coroutine { m_owner = owner, m_method = method, m_resumeAt = Time.time + delay });
        }

        static void RunInvokes()
        {
            foreach (Coroutine call in s_invokes.ToArray())
            {
                if (!call.m_owner) { s_invokes.Remove(call); continue; }
                if (Time.time < call.m_resumeAt) continue;
                s_invokes.Remove(call);
                if (FindMethod(call.m_owner.GetType(), call.m_method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + call.m_owner.GetType().Name + "." + call.m_method + " couldn't be called.");
                else
                    Send(call.m_owner, call.m_method);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !s_toDestroy.Contains(obj)) s_toDestroy.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (s_toDestroy.Count > 0)
            {
                Object[] batch = s_toDestroy.ToArray();
                s_toDestroy.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.m_children) CollectTree(child.gameObject, into);
        }

        /// <summary>OnDestroy goes to every script that woke; then the objects count as null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken) Send((MonoBehaviour)c, "OnDestroy");
                obj.m_destroyed = true;
                if (c != null) c.gameObject.m_components.Remove(c);
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken && !c.m_destroyed) Send((MonoBehaviour)c, "OnDestroy");
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_components) c.m_destroyed = true;
                g.m_destroyed = true;
                s_objects.Remove(g);
            }
            if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
        }

        /// <summary>
        /// Copies the whole hierarchy: built-in components keep their state, scripts are new instances given
        /// the original's serialized fields, and references into the hierarchy point to the copies.
        /// </summary>
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            CopyTree(root, map);
            Func<object, object> remap = o => o != null && map.ContainsKey(o) ? map[o] : o;
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is MonoBehaviour) CopyFields(pair.Key, pair.Value, remap);
                else if (pair.Key is Component) ((Component)pair.Value).OnCopied(remap);
            }
            GameObject copy = (GameObject)map[root];
            copy.transform.m_parent = null;
            copy.transform.localPosition = position ?? root.transform.position;
            copy.transform.localRotation = rotation ?? root.transform.rotation;
            copy.name = root.name + "(Clone)";
            AwakeHierarchy(copy);
            return (Object)map[original];
        }

        static void CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_activeSelf = source.m_activeSelf;
            go.m_components.Clear();
            map[source] = go;
            foreach (Component c in source.m_components)
            {
                Component copy = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : (Component)c.ShallowCopy();
                if (copy is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                if (copy is Transform) go.m_transform = (Transform)copy;
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children) CopyTree(child.gameObject, map);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type, Type stopAt)
        {
            for (Type t = type; t != null && t != stopAt; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
        }

        static void CopyFields(object from, object to, Func<object, object> remap)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType(), typeof(MonoBehaviour)))
                f.SetValue(to, CopyValue(f.GetValue(from), remap));
        }

        static object CopyValue(object value, Func<object, object> remap)
        {
            if (value == null || value is string) return value;
            if (value is Object) return remap(value);
            Type type = value.GetType();
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), remap), i);
                return copy;
            }
            if (value is IList && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, remap));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsPrimitive && !type.IsEnum)
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in SerializedFields(type, typeof(object)))
                    f.SetValue(copy, CopyValue(f.GetValue(value), remap));
                return copy;
            }
            // Any other object, such as a Dictionary, is shared by reference with the original.
            // Unity does not serialize such fields, so its clone keeps the value its own
            // initializer gave.
            return value;
        }

        internal static int SceneIndex(string name)
        {
            int index = s_scenes.FindIndex(s => s.Key == name);
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not in the build");
            return index;
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= s_scenes.Count) throw new ArgumentException("Scene " + index + " is not in the build");
            s_pendingLoad = index;
        }

        /// <summary>
        /// Destroys what is not kept, runs the builder with Awake held back until it returns, then sends
        /// OnLevelWasLoaded; as in Unity, the first scene of a run gets none.
        /// </summary>
        static void LoadNow()
        {
            int index = s_pendingLoad;
            s_pendingLoad = -1;
            foreach (GameObject go in s_objects.ToArray())
                if (go.transform.m_parent == null && !go.m_keepOnLoad) DestroyNow(go);
            s_loadedLevel = index;
            s_building = true;
            try { s_scenes[index].Value(); }
            finally { s_building = false; }
            MonoBehaviour[] held = s_heldAwake.ToArray();
            s_heldAwake.Clear();
            foreach (MonoBehaviour b in held) TryAwake(b);
            if (s_anyLoaded)
                foreach (GameObject go in s_objects.ToArray())
                    if (go.activeInHierarchy) SendToObject(go, "OnLevelWasLoaded", index);
            s_anyLoaded = true;
        }

        internal static void MarkPrefab(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                g.m_isPrefab = true;
                s_objects.Remove(g);
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go.transform.m_parent == null) DestroyNow(go);
            s_objects.Clear();
            s_scenes.Clear();
            s_toDestroy.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_heldAwake.Clear();
            s_loadedLevel = s_pendingLoad = -1;
            s_anyLoaded = false;
            s_frame = 0;
        }
    }

    public static class Time
    {
        internal static float s_deltaTime, s_unscaledDeltaTime, s_time, s_fixedPending;
        internal static bool s_inFixed;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        /// <summary>Scaled; inside FixedUpdate and physics messages it is the fixed step.</summary>
        public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        /// <summary>
        /// This is always the frame's time, even inside FixedUpdate, where Unity returns
        /// Time.fixedTime instead.
        /// </summary>
        public static float time { get { return s_time; } }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, LinuxPlayer }

    public static class Application
    {
        internal static string s_persistentDataPath;

        /// <summary>
        /// Only stored, since nothing in this file reads it; Unity paces its frames to this rate.
        /// </summary>
        public static int targetFrameRate = -1;
        /// <summary>
        /// This is always LinuxPlayer, unlike Unity, which reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// This is the program's own directory, where Unity gives the game's data folder.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory; } }

        public static string persistentDataPath
        {
            get
            {
                // Unless the host sets s_persistentDataPath, this is one fixed folder, whereas
                // Unity builds the path from the company and product names.
                return s_persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin");
            }
        }

        public static void LoadLevel(int index) { Engine.RequestLoad(index); }
        public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name)); }
        public static int loadedLevel { get { return Engine.s_loadedLevel; } }
        public static string loadedLevelName { get { return Engine.s_loadedLevel < 0 ? string.Empty : Engine.s_scenes[Engine.s_loadedLevel].Key; } }
        public static int levelCount { get { return Engine.s_scenes.Count; } }
    }

    /// <summary>Kept in a file in persistentDataPath, so that they last between runs.</summary>
    public static class PlayerPrefs
    {
        internal static string s_path;
        static Dictionary<string, string> s_values;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != s_path)
                {
                    s_path = path;
                    s_values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(s_path));
            // The whole file is rewritten on every set; Unity keeps changes in memory until Save
            // is called or the application quits.
            File.WriteAllText(s_path, JsonSerializer.Serialize(s_values));
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string value;
            // A key stored by SetString with text that is not a number makes float.Parse throw
            // here; Unity keeps float and string values apart and returns the default.
            return Values.TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
    }
}
