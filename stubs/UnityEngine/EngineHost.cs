// Stand-in for Unity's player loop (UnityEngine): what a host needs that Unity has no API for, and
// the life cycle, invokes, destroys and scene loads it drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Action> posts = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<InvokeEntry> invokes = new List<InvokeEntry>();
        static float fixedTime;
        internal static string pendingScene;

        class InvokeEntry { public MonoBehaviour target; public string method; public float due, repeat; }

        /// <summary>All live objects of the scene and of DontDestroyOnLoad.</summary>
        public static IEnumerable<GameObject> Objects => live.ToArray();

        /// <summary>Runs an action at the start of the next frame (messages from native code).</summary>
        public static void Post(Action action) => posts.Add(action);

        /// <summary>Holds the pointer (mouse or one touch) at a screen position, pressed or not.</summary>
        public static void SetPointer(Vector3 screenPos, bool pressed)
        {
            Input.mousePosition = screenPos;
            Input.pressed = pressed;
        }

        /// <summary>Runs frames at 60 per second for that many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            // Each frame lasts timeScale/60 seconds, about 0.0167 s at scale 1, whatever the real
            // time taken; Unity measures the real time between frames.
            float dt = Time.timeScale / 60;
            Time.time += dt;
            Input.NextFrame();
            var due = posts.ToArray();
            posts.Clear();
            foreach (var a in due) Guard(a);
            RunStarts();
            for (fixedTime += dt; fixedTime >= Physics.fixedDeltaTime; fixedTime -= Physics.fixedDeltaTime)
            {
                Time.deltaTime = Physics.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Physics.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            RunStarts();
            Broadcast("Update");
            Broadcast("LateUpdate");
            RunInvokes();
            var gone = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (var o in gone) DestroyNow(o);
            if (pendingScene != null) LoadPendingScene();
        }

        /// <summary>Quits the way Unity does: OnApplicationQuit everywhere, then the prefs are saved.</summary>
        public static void Quit()
        {
            foreach (var c in comps.ToArray()) Send(c, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Pause(bool paused)
        {
            foreach (var c in comps.ToArray()) Send(c, "OnApplicationPause", paused);
        }

        /// <summary>Drops every object, invoke and pending load, and starts time and prefs afresh.</summary>
        public static void Reset()
        {
            foreach (var go in live) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            live.Clear(); comps.Clear(); toDestroy.Clear(); posts.Clear(); invokes.Clear();
            pendingScene = null; fixedTime = 0;
            SceneManager.Reset();
            Time.time = 0; Time.timeScale = 1;
            Input.pressed = false; Input.NextFrame();
            PlayerPrefs.Reload();
            Physics.Reset();
            QualitySettings.Reset();
        }

        /// <summary>Runs a, printing what it throws (the inner exception of a reflected call) as an error.</summary>
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogError((e is TargetInvocationException t ? t.InnerException : e).ToString()); }
        }

        static bool Runs(Component c) => !c.destroyed && c.awoken && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (var c in comps.ToArray())
                    if (!c.started && Runs(c)) { c.started = again = true; Send(c, "Start"); }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var c in comps.ToArray())
                if (!(c is Transform) && c.started && Runs(c)) Send(c, message);
        }

        /// <summary>Finds a message by name on the class or its bases, any access; the most derived wins.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t.Assembly != typeof(EngineHost).Assembly; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return messages[(type, name)] = m;
        }

        internal static void Send(Component c, string name, object arg = null)
        {
            var m = Find(c.GetType(), name);
            if (m == null || c.destroyed) return;
            Guard(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken) { if (c is Behaviour b && b.enabled) Send(c, "OnEnable"); return; }
            c.awoken = true;
            Send(c, "Awake");
            if (!c.destroyed && (!(c is Behaviour be) || be.enabled)) Send(c, "OnEnable");
        }

        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToArray().SelectMany(t => Tree(t.gameObject)));

        internal static void Activate(GameObject root)
        {
            foreach (var go in Tree(root))
                foreach (var c in go.components.ToArray())
                    if (go.activeInHierarchy && !c.destroyed) Awaken(c);
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (var go in Tree(root))
                foreach (var c in go.components.ToArray())
                    if (go.activeInHierarchy && c.awoken && c is Behaviour b && b.enabled) Send(c, "OnDisable");
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        /// <summary>
        /// Destroying a Transform here falls to the last branch and only marks it destroyed; Unity
        /// refuses that call with an error and leaves the Transform in place.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var tree = Tree(go).ToList();
                go.transform._parent?.children.Remove(go.transform);
                go.transform._parent = null;
                foreach (var g in tree)
                {
                    foreach (var c in g.components.ToArray()) if (c.awoken) Send(c, "OnDestroy");
                    g.destroyed = true;
                    foreach (var c in g.components) { c.destroyed = true; comps.Remove(c); }
                    live.Remove(g);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c.go.activeInHierarchy && c.awoken && c is Behaviour b && b.enabled) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
                comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat) =>
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + delay, repeat = repeat });

        internal static void CancelInvokes(MonoBehaviour target, string method) =>
            invokes.RemoveAll(e => e.target == target && (method == null || e.method == method));

        static void RunInvokes()
        {
            while (true)
            {
                var e = invokes.Where(x => x.due <= Time.time + 1e-4f).OrderBy(x => x.due).FirstOrDefault();
                if (e == null) return;
                if (e.target == null || e.repeat <= 0) invokes.Remove(e);
                else e.due += e.repeat;
                if (e.target != null) Send(e.target, e.method);
            }
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (var go in live.ToArray())
                if (go.transform.parent is null && !go.dontDestroy) DestroyNow(go);
            // Only the old scene's root objects are removed and sceneLoaded raised; no objects of
            // the named scene are created, unlike Unity, which builds the scene's content.
            SceneManager.Loaded(name);
        }

        /// <summary>
        /// Instantiate: copies the whole object tree with its components. Components are made anew
        /// (their initialisers run) and take the public fields of the original, and the stand-in
        /// components all their state; references inside the tree point at the copies.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var srcRoot = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject Copy(GameObject src, Transform to)
            {
                var g = new GameObject(src.name, src.transform is RectTransform, false) { tag = src.tag, layer = src.layer, _active = src.activeSelf };
                made.Add(g);
                map[src] = g;
                map[src.transform] = g.transform;
                Transform s = src.transform, d = g.transform;
                d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
                if (s is RectTransform sr) ((RectTransform)d).sizeDelta = sr.sizeDelta;
                d._parent = to;
                to?.children.Add(d);
                foreach (var c in src.components.Skip(1))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    map[c] = n;
                    g.Attach(n);
                }
                foreach (var child in s.children) Copy(child.gameObject, d);
                return g;
            }
            var root = Copy(srcRoot, parent);
            root.name += "(Clone)";
            foreach (var pair in map)
            {
                if (!(pair.Key is Component c) || c is Transform) continue;
                var n = (Component)pair.Value;
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool engine = t.Assembly == typeof(Object).Assembly;
                        // Game classes get only their public fields copied, so a private
                        // [SerializeField] field keeps its initial value, unlike Unity; a public
                        // Dictionary or other type Unity does not serialize is shared by reference
                        // with the original here, while Unity leaves the copy's own initial value;
                        // UnityEvent fields stay fresh, dropping listeners Unity would copy.
                        if ((!engine && !f.IsPublic) || f.IsInitOnly || f.FieldType.IsSubclassOf(typeof(Events.UnityEventBase))) continue;
                        f.SetValue(n, Remap(f.GetValue(c), map));
                    }
                n.OnCloned();
            }
            live.AddRange(made);
            if (root.activeInHierarchy) Activate(root);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var n) ? n : value;
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static bool pressed, wasPressed, down, up;
        public static Vector3 mousePosition { get; internal set; }
        internal static void NextFrame() { down = pressed && !wasPressed; up = !pressed && wasPressed; wasPressed = pressed; }
        /// <summary>
        /// Only button 0 is tracked; any other button reads as never pressed, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && wasPressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Application
    {
        /// <summary>
        /// Stored only: frames here run at a fixed 60 per second, while Unity aims its frame rate
        /// at this value.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        /// <summary>
        /// The fullscreen argument is ignored and the new size shows at once; Unity applies the
        /// switch when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static float shadowDistance { get; set; } = 150;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
        internal static void Reset() { level = 3; shadowDistance = 150; }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output; Unity sends these to its own log and Console window, with no
        /// text prefix for the level.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// Gives a Scene with a null name until the first LoadScene completes, where Unity gives
        /// the scene the player started in.
        /// </summary>
        public static Scene GetActiveScene() => active;

        /// <summary>At the end of the frame the scene's objects go, except DontDestroyOnLoad ones.</summary>
        public static void LoadScene(string sceneName) => EngineHost.pendingScene = sceneName;

        internal static void Loaded(string name)
        {
            active = new Scene { name = name };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset() { active = default; sceneLoaded = null; }
    }
}
