// Stand-in for the Unity engine's player loop, written for this project's scripts: not Unity's code.
// The host (host/) registers scenes and assets here and drives the frames; the scripts reach it
// through the UnityEngine members they call. Messages are found by name on every MonoBehaviour, as
// Unity does, and an exception in one is logged without stopping the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly object NoArgument = new object();
        static List<GameObject> s_objects = new List<GameObject>();
        static int s_loading;
        static int s_assetBuilding;

        /// <summary>Seconds a frame lasts: 100 frames a second, about a headset's rate, so the
        /// scripts' 0.01 s ticks (WaitForSeconds(0.01f)) last one frame each.</summary>
        public static float FrameTime = 0.01f;
        public static int FrameCount;
        public static bool QuitRequested;
        /// <summary>Exceptions thrown by scripts and logged, as Unity's console shows them.</summary>
        public static List<Exception> Exceptions = new List<Exception>();
        public static event Action<string> LogWritten;

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject go)
        {
            if (s_assetBuilding > 0) go.m_isAsset = true;
            else s_objects.Add(go);
        }

        /// <summary>Builds an asset (a prefab): its objects stay out of the scene until instantiated.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            s_assetBuilding++;
            try { return build(); }
            finally { s_assetBuilding--; }
        }

        /// <summary>Every live object of the scene, in creation order.</summary>
        public static List<GameObject> SceneObjects() { return new List<GameObject>(s_objects); }

        /// <summary>GameObject.Find's search; the host also looks among inactive objects.</summary>
        public static GameObject Find(string name, bool includeInactive = false)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in s_objects)
            {
                if (go.m_destroyed || go.name != parts[parts.Length - 1] || (!includeInactive && !go.activeInHierarchy)) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.m_parent;
                    match = t != null && t.gameObject.name == parts[i];
                }
                if (match && (!rooted || t.m_parent == null)) return go;
            }
            return null;
        }

        /// <summary>
        /// Brings the behaviours of the object and its children in line with their active and
        /// enabled state: Awake once active, then OnEnable or OnDisable as they change.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (s_loading > 0 || go.m_isAsset || go.m_destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.m_destroyed) continue;
                if (active && !b.m_awoken)
                {
                    b.m_awoken = true;
                    Call(b, "Awake", NoArgument);
                    if (go.m_destroyed || b.m_destroyed) continue;
                }
                bool live = active && b.enabled;
                if (live == b.m_live) continue;
                b.m_live = live;
                // Coroutines stop here whenever the behaviour is no longer live. That includes the
                // case where only the behaviour is disabled (enabled set to false). Unity stops a
                // behaviour's coroutines when its object is deactivated or it is destroyed, but
                // lets them run on while just the behaviour is disabled.
                if (!live) StopAllCoroutines(b);
                Call(b, live ? "OnEnable" : "OnDisable", NoArgument);
            }
            foreach (Transform child in go.transform.m_children.ToArray()) Refresh(child.gameObject);
        }

        static void RefreshAll()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go.transform.m_parent == null) Refresh(go);
        }

        /// <summary>A deep copy of the object's tree; references inside the tree point at the copy.</summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is Component ? ((Component)(Object)original).gameObject : original as GameObject;
            if (source == null)
            {
                T asset = (T)original.CopyAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            s_loading++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { s_loading--; }
            Refresh(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_activeSelf = source.m_activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.DeclaringType.Namespace == "UnityEngine") continue;
                    if (f.Name == "m_awoken" || f.Name == "m_live" || f.Name == "m_started") continue;
                    // Every instance field is copied, private and non-serialized ones included. A
                    // value that is neither an Object nor an array or generic list of Objects
                    // keeps the same reference in the copy, so a dictionary field is shared by
                    // original and copy. Unity's Instantiate copies serialized fields only and
                    // leaves the other fields as the new instance initializes them.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        /// <summary>Object references into the copied tree, and arrays and lists of them, are redirected.</summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if ((object)o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Array a = value as Array;
            if (a != null && IsObjectType(a.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType && IsObjectType(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        static bool IsObjectType(Type t) { return typeof(Object).IsAssignableFrom(t); }

        // ---------------------------------------------------------------- destroying

        struct PendingDestroy { public Object target; public double due; }
        static List<PendingDestroy> s_destroys = new List<PendingDestroy>();

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_destroyed) return;
            s_destroys.Add(new PendingDestroy { target = obj, due = Time.s_time + t });
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DisableTree(go);
                DestroyTree(go);
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                go.transform.m_parent = null;
                return;
            }
            Component c = obj as Component;
            if (c == null || c is Transform) { obj.m_destroyed = true; return; }
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.m_live) { b.m_live = false; StopAllCoroutines(b); Call(b, "OnDisable", NoArgument); }
                if (b.m_awoken) Call(b, "OnDestroy", NoArgument);
                CancelInvoke(b, null);
            }
            c.m_destroyed = true;
            c.gameObject.m_components.Remove(c);
        }

        static void DisableTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.m_live) { b.m_live = false; StopAllCoroutines(b); Call(b, "OnDisable", NoArgument); }
            }
            foreach (Transform child in go.transform.m_children.ToArray()) DisableTree(child.gameObject);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    if (b.m_awoken) Call(b, "OnDestroy", NoArgument);
                    CancelInvoke(b, null);
                }
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
            s_objects.Remove(go);
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.gameObject);
        }

        // ---------------------------------------------------------------- scenes and assets

        static List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        static string s_pendingScene;
        static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>Adds a scene to the build list; its build index is its place in the list.</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static void RequestLoad(string name) { s_pendingScene = name; }

        internal static string SceneName(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= s_scenes.Count) throw new ArgumentException("Scene with build index " + buildIndex + " is not in the build list");
            return s_scenes[buildIndex].Key;
        }

        public static string ActiveScene { get; private set; }

        /// <summary>Unloads the scene's objects (but those kept on load) and builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            Action build = null;
            foreach (KeyValuePair<string, Action> s in s_scenes)
                if (s.Key == name) build = s.Value;
            if (build == null) throw new ArgumentException("Scene '" + name + "' is not in the build list");
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && !go.m_keepOnLoad) DestroyNow(go);
            ActiveScene = name;
            s_loading++;
            try { build(); }
            finally { s_loading--; }
            RefreshAll();
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go == null) return;
            while (go.transform.m_parent != null) go = go.transform.m_parent.gameObject;
            go.m_keepOnLoad = true;
        }

        /// <summary>Registers what Resources.Load hands out under a path such as "Thema/Cook".</summary>
        public static void RegisterAsset(string path, Object asset) { s_assets[path.Trim('/')] = asset; }

        internal static Object LoadAsset(string path)
        {
            Object o;
            return s_assets.TryGetValue(path.Trim('/'), out o) ? o : null;
        }

        /// <summary>The assets in a folder, ordered by path as Unity's LoadAll lists them by name.</summary>
        internal static List<Object> LoadFolder(string folder)
        {
            string prefix = folder.Trim('/') + "/";
            List<string> keys = new List<string>();
            foreach (string key in s_assets.Keys)
                if (key.StartsWith(prefix, StringComparison.Ordinal) && key.IndexOf('/', prefix.Length) < 0) keys.Add(key);
            keys.Sort(StringComparer.Ordinal);
            return keys.ConvertAll(k => s_assets[k]);
        }

        // ---------------------------------------------------------------- frames

        /// <summary>One frame: physics, Start, Update, invokes and coroutines, LateUpdate, then
        /// the end of the frame (destroys, scene load).</summary>
        public static void Step()
        {
            FrameCount++;
            // Every frame lasts exactly FrameTime here, so Time.deltaTime is the same each frame.
            // In Unity it is the measured length of the last frame and varies.
            Time.deltaTime = FrameTime;
            Time.s_time += FrameTime;
            Input.BeginFrame();
            // Physics.Step is called once per frame, before Start and Update. Unity's physics loop
            // runs at its own fixed timestep, zero or more times in a rendered frame.
            Physics.Step();
            List<MonoBehaviour> behaviours = LiveBehaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_started || !b.m_live) continue;
                b.m_started = true;
                Call(b, "Start", NoArgument);
            }
            foreach (MonoBehaviour b in behaviours)
                if (b.m_live && b.m_started) Call(b, "Update", NoArgument);
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.m_started) Call(b, "LateUpdate", NoArgument);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            for (int i = 0; i < s_destroys.Count; i++)
            {
                if (s_destroys[i].due > Time.s_time + 1e-6) continue;
                Object target = s_destroys[i].target;
                s_destroys.RemoveAt(i--);
                DestroyNow(target);
            }
            if (s_pendingScene != null)
            {
                string name = s_pendingScene;
                s_pendingScene = null;
                LoadScene(name);
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects.ToArray())
                foreach (Component c in go.m_components)
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.m_live && !b.m_destroyed) list.Add(b);
                }
            return list;
        }

        /// <summary>Runs frames until the condition holds or the seconds run out; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>Forgets every object, asset, scene and timer: a fresh start of the player (the
        /// clock and frame count go on, so nothing pending from before can match a new frame).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            Fresh();
        }

        /// <summary>An empty player: no objects, timers, scenes or assets (new collections, so a
        /// world left behind keeps its own).</summary>
        internal static void Fresh()
        {
            s_objects = new List<GameObject>();
            s_destroys = new List<PendingDestroy>();
            s_invokes = new List<PendingInvoke>();
            s_coroutines = new List<Coroutine>();
            s_scenes = new List<KeyValuePair<string, Action>>();
            s_assets = new Dictionary<string, Object>();
            s_pendingScene = null;
            s_loading = s_assetBuilding = 0;
            ActiveScene = null;
            Exceptions = new List<Exception>();
            QuitRequested = false;
            Input.Reset();
            Physics.Reset();
        }

        internal static void Log(string message)
        {
            Console.WriteLine(message);
            Action<string> handler = LogWritten;
            if (handler != null) handler(message);
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// The method a message reaches: the most derived one of that name, any access, taking no
        /// argument or one the value fits (a message without a value prefers no parameter).
        /// </summary>
        static MethodInfo FindMethod(Type type, string name, object arg)
        {
            string key = type.FullName + ":" + name + ":" + (arg == NoArgument ? "-" : arg == null ? "null" : arg.GetType().FullName);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethod) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) none = m;
                    else if (ps.Length == 1 && arg != NoArgument && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
                }
                found = arg == NoArgument ? none : (one ?? none);
            }
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls the named method if the behaviour has it; a returned IEnumerator runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = FindMethod(b.GetType(), name, arg);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
                IEnumerator routine = result as IEnumerator;
                if (routine != null) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            return true;
        }

        internal static object CallByName(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, NoArgument);
            if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
            return m.Invoke(b, null);
        }

        public static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void SendMessage(GameObject go, string name, object arg, SendMessageOptions options)
        {
            bool received = false;
            if (go.activeInHierarchy)
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && !b.m_destroyed && Call(b, name, arg)) received = true;
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void BroadcastMessage(GameObject go, string name, object arg, SendMessageOptions options)
        {
            if (!go.activeInHierarchy) return;
            SendMessage(go, name, arg, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in go.transform.m_children.ToArray()) BroadcastMessage(child.gameObject, name, arg, options);
        }

        // ---------------------------------------------------------------- Invoke

        class PendingInvoke { public MonoBehaviour target; public string method; public double due; }
        static List<PendingInvoke> s_invokes = new List<PendingInvoke>();

        internal static void Invoke(MonoBehaviour b, string name, float time)
        {
            s_invokes.Add(new PendingInvoke { target = b, method = name, due = Time.s_time + time });
        }

        internal static void CancelInvoke(MonoBehaviour b, string name)
        {
            s_invokes.RemoveAll(p => p.target == (object)b && (name == null || p.method == name));
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke p in s_invokes.ToArray())
            {
                if (p.due > Time.s_time + 1e-6 || !s_invokes.Remove(p)) continue;
                if (p.target.m_destroyed) continue;
                if (!Call(p.target, p.method, NoArgument))
                    Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
            }
        }

        // ---------------------------------------------------------------- coroutines

        static List<Coroutine> s_coroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.done = true;
            if (c.child != null) StopCoroutine(c.child);
            s_coroutines.Remove(c);
        }

        internal static void StopAllCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (c.owner == (object)b) StopCoroutine(c);
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            object yielded;
            try
            {
                if (!c.routine.MoveNext()) { Finish(c); return; }
                yielded = c.routine.Current;
            }
            catch (Exception e) { LogException(e); Finish(c); return; }
            c.wait = yielded;
            c.resumeAt = 0;
            WaitForSeconds seconds = yielded as WaitForSeconds;
            if (seconds != null) c.resumeAt = Time.s_time + seconds.m_seconds;
            IEnumerator nested = yielded as IEnumerator;
            if (nested != null && !(yielded is CustomYieldInstruction)) c.wait = c.child = StartCoroutine(c.owner, nested);
            c.startedFrame = FrameCount;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            s_coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            if (c.startedFrame == FrameCount && !(c.wait is CustomYieldInstruction)) return false;
            if (c.wait is WaitForSeconds) return Time.s_time + 1e-6 >= c.resumeAt;
            CustomYieldInstruction custom = c.wait as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            Coroutine inner = c.wait as Coroutine;
            if (inner != null) return inner.done;
            // Any other yielded value, null included, resumes the coroutine on the next frame's
            // coroutine pass, after Update. Unity resumes some instructions, such as
            // WaitForEndOfFrame and WaitForFixedUpdate, at other points of the frame.
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.m_destroyed || !c.owner.gameObject.activeInHierarchy) { StopCoroutine(c); continue; }
                bool ready;
                try { ready = Ready(c); }
                catch (Exception e) { LogException(e); StopCoroutine(c); continue; }
                if (ready) Advance(c);
            }
        }
    }

    /// <summary>
    /// A program's world: its scene, clock and timers, and every static field of the scripts and
    /// the stand-ins (VRConfig's settings, cached singletons). The host runs one program; a test
    /// can run two (the game and the class server) in one process, entering each world in turn.
    /// </summary>
    public sealed class World
    {
        static List<FieldInfo> s_fields;
        static World s_current;
        object[] m_values;

        /// <summary>Leaves the current world and enters a new, empty one.</summary>
        public static World Create()
        {
            if (s_fields == null) s_fields = Statics();
            if (s_current == null) s_current = new World();
            s_current.Save();
            foreach (FieldInfo f in s_fields)
                if (typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
            Engine.Fresh();
            s_current = new World();
            return s_current;
        }

        public void Enter()
        {
            if (s_current == this) return;
            s_current.Save();
            for (int i = 0; i < s_fields.Count; i++) s_fields[i].SetValue(null, m_values[i]);
            s_current = this;
        }

        void Save() { m_values = s_fields.ConvertAll(f => f.GetValue(null)).ToArray(); }

        /// <summary>The static fields a world owns: all that can change, but the object ids,
        /// which stay unique across worlds.</summary>
        static List<FieldInfo> Statics()
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in typeof(Engine).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters || t == typeof(World)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly && !(t == typeof(Object) && f.Name == "s_nextId")) fields.Add(f);
            }
            return fields;
        }
    }
}
