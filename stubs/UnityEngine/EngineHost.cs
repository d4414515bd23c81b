// Stand-in for the Unity engine: the player loop (frames, messages, coroutines, scene loads) driven by the host, with Time, Screen and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static List<GameObject> objects = new List<GameObject>(); // scene objects, in creation order
        internal static List<Object> doomed = new List<Object>();
        internal static Dictionary<string, object> assets = new Dictionary<string, object>();
        internal static string pending;
        static List<GameObject> held = new List<GameObject>();
        static bool holding;
        static List<Coroutine> routines = new List<Coroutine>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static Dictionary<string, Type> types = new Dictionary<string, Type>();
        static int frame;

        public static string SceneName { get; private set; }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) Kill(g, false);
            objects.Clear(); doomed.Clear(); assets.Clear(); scenes.Clear(); held.Clear(); routines.Clear();
            holding = false; pending = SceneName = null; frame = 0;
            Input.Reset();
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Application.targetFrameRate = -1;
            Application.platform = RuntimePlatform.LinuxPlayer;
            PlayerPrefs.Drop();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterAsset(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject g) Unscene(g);
        }
        public static void RegisterAsset(string path, params Object[] assets) => EngineHost.assets[path] = assets;

        // A prefab asset leaves the scene, with its children.
        internal static void Unscene(GameObject g)
        {
            g.asset = true;
            objects.Remove(g);
            foreach (var k in g.transform.kids) Unscene(k.go);
        }

        // Awake and OnEnable of the objects made by build run once it returns, in creation order.
        public static void Build(Action build)
        {
            if (holding) { build(); return; }
            holding = true;
            try { build(); }
            finally { holding = false; Release(); }
        }

        static void Release()
        {
            var list = held;
            held = new List<GameObject>();
            foreach (var g in list) g.held = false;
            foreach (var g in list)
                if (g.Live) foreach (var c in g.comps.ToArray()) Activate(c);
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.p is null && !g.keep) Kill(g, true);
            SceneName = name;
            Debug.Log("scene: " + name);
            Build(build);
        }

        public static GameObject Find(string name) => objects.Find(g => g.name == name);
        public static void SetMouse(bool held, Vector2 position) { Input.held = held; Input.mouse = new Vector3(position.x, position.y, 0); }
        public static void SetKey(KeyCode key, bool held) { if (held) Input.keys.Add(key); else { Input.keys.Remove(key); Input.lastKeys.Remove(key); } }
        public static void SetTouches(params Touch[] touches) => Input.touches = touches ?? new Touch[0];
        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;

        public static void Frame()
        {
            frame++;
            Input.Tick();
            // Each frame lasts a fixed time here: timeScale divided by targetFrameRate, or by 60
            // when no rate is set, while Unity measures real frame time.
            Time.deltaTime = Time.timeScale / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.time += Time.deltaTime;
            for (bool any = true; any;)
            {
                any = false;
                foreach (var m in Behaviours())
                    if (!m.started && Ready(m)) { m.started = any = true; Send(m, "Start"); }
            }
            Each("Update");
            foreach (var c in routines.ToArray())
            {
                if (c.done || c.frame == frame || c.wait is not null && !c.wait.done) continue;
                if (c.owner.go.Live) Step(c); else c.done = true;
            }
            routines.RemoveAll(c => c.done);
            Each("LateUpdate");
            // Triggers are checked once, after LateUpdate, while Unity runs its physics step and
            // trigger messages before Update.
            Physics.Step();
            Each("OnGUI");
            while (doomed.Count > 0)
            {
                var list = doomed.ToArray();
                doomed.Clear();
                foreach (var o in list) Kill(o, true);
            }
            if (pending != null) { var name = pending; pending = null; LoadScene(name); }
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(g => g.comps).OfType<MonoBehaviour>().ToList();
        static bool Ready(MonoBehaviour m) => m.awoken && m.on && !m.destroyed && m.go.Live;
        static void Each(string message)
        {
            foreach (var m in Behaviours()) if (m.started && Ready(m)) Send(m, message);
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            if (holding) { g.held = true; held.Add(g); }
        }

        internal static IEnumerable<Component> Found(Type t) =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).Where(t.IsInstanceOfType);

        internal static Type TypeNamed(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); }
                catch (ReflectionTypeLoadException) { }
                if (t != null) return types[name] = t;
            }
            return null;
        }

        // Awake once, then OnEnable, for a behaviour on an active object.
        internal static void Activate(Component c)
        {
            if (c is not MonoBehaviour m || m.destroyed || !m.go.activeInHierarchy) return;
            if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
            if (m.on && !m.onEnabled && !m.destroyed && m.go.activeInHierarchy) { m.onEnabled = true; Send(m, "OnEnable"); }
        }

        internal static void Enable(MonoBehaviour m)
        {
            if (m.on) Activate(m);
            else m.onEnabled = false;
        }

        // g's activeInHierarchy became on: messages to it and to its children that follow it.
        internal static void Changed(GameObject g, bool on)
        {
            if (g.held || g.asset || g.destroyed || g.activeInHierarchy != on) return;
            foreach (var c in g.comps.ToArray())
            {
                if (on) Activate(c);
                else if (c is MonoBehaviour m)
                {
                    m.onEnabled = false;
                    Stop(m);
                }
            }
            foreach (var k in g.transform.kids.ToArray()) if (k.go.self) Changed(k.go, on);
        }

        static void Kill(Object o, bool messages)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var k in g.transform.kids.ToArray()) Kill(k.go, messages);
                foreach (var c in g.comps.ToArray()) if (c is not Transform) Kill(c, messages);
                g.destroyed = g.transform.destroyed = true;
                objects.Remove(g);
                g.transform.p?.kids.Remove(g.transform);
                return;
            }
            if (o is MonoBehaviour m)
            {
                if (messages && m.awoken) Send(m, "OnDestroy");
                Stop(m);
            }
            if (o is Transform) return;
            o.destroyed = true;
            (o as Component)?.go.comps.Remove((Component)o);
        }

        // Calls the message on the most derived class that declares it.
        internal static bool Send(MonoBehaviour m, string name, object arg = null)
        {
            var key = (m.GetType(), name, arg != null);
            if (!methods.TryGetValue(key, out var mi)) methods[key] = mi = Method(key.Item1, name, arg != null);
            if (mi == null) return false;
            try
            {
                mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (Exception x) { Debug.LogError((x as TargetInvocationException)?.InnerException ?? x); }
            return true;
        }

        static MethodInfo Method(Type t, string name, bool arg)
        {
            for (; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length == (arg ? 1 : 0) ? 0 : 1).FirstOrDefault();
                if (found != null) return found;
            }
            return null;
        }

        internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = m };
            routines.Add(c);
            Step(c);
            return c;
        }

        // Resumes c once; null or a number waits a frame, a Coroutine waits for its end.
        static void Step(Coroutine c)
        {
            c.frame = frame;
            c.wait = null;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception x) { Debug.LogError(x); more = false; }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                if (c.waiter is not null && !c.waiter.done) Step(c.waiter);
            }
            else if (c.routine.Current is Coroutine w && !w.done) { c.wait = w; w.waiter = c; }
        }

        static void Stop(MonoBehaviour m)
        {
            foreach (var c in routines) if (ReferenceEquals(c.owner, m)) c.done = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed here, while Unity reports the real display.
        /// </summary>
        public static int width { get; } = 640;
        public static int height { get; } = 1136;
    }

    // What the host registered with EngineHost.RegisterAsset.
    public static class Resources
    {
        public static Object Load(string path) => Load<Object>(path);
        public static T Load<T>(string path) where T : Object => LoadAll<T>(path).FirstOrDefault();
        public static T[] LoadAll<T>(string path) where T : Object =>
            !EngineHost.assets.TryGetValue(path, out var a) ? new T[0] : a is Object[] all ? all.OfType<T>().ToArray() : a is T t ? new[] { t } : new T[0];
    }
}
