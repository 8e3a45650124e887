// Part of the stand-in for the Unity engine: the host API (not Unity API) that the start program
// and the tests use to register scenes and run frames, plus the frame loop and the lifecycle
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable...), found by name through
// reflection as Unity does.
//
// Frame order (one Engine.Step = one frame of 1/60 s): scene loads requested outside a frame,
// Start, physics, Update, coroutines, LateUpdate, WaitForEndOfFrame, deferred Destroy, then the
// scene loads requested during the frame. A scene load therefore always takes effect at the next
// frame boundary, whether it was asked for inside a frame or between frames.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float FrameStep = 1f / 60f;

        // ---- host API ----

        // Scenes in build-index order. setup runs after the roots are created and wired, before
        // Awake/OnEnable, and receives the root objects.
        public static void RegisterScene(string name, Type[] roots, Action<GameObject[]> setup = null)
            => scenes.Add(new SceneEntry { name = name, roots = roots ?? Type.EmptyTypes, setup = setup });

        public static void ClearScenes() => scenes.Clear();

        // Destroys every object (DontDestroyOnLoad ones too) without messages, drops coroutines,
        // pending loads and input, puts time back to 0 and the screen to 1080x1920, and leaves no
        // scene loaded. Loaded assets (Resources) and the scene list are kept.
        public static void Reset()
        {
            if (inFrame) throw new InvalidOperationException("Engine.Reset inside a frame");
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); components.Clear();
            foreach (var co in coroutines) co.done = true;
            coroutines.Clear(); pendingDestroys.Clear(); pendingLoads.Clear();
            time = unscaledTime = 0; frameCount = 0; timeScale = 1; deltaTime = unscaledDeltaTime = FrameStep;
            activeScene = -1; levelLoadTime = 0;
            Input.Clear();
            Screen.SetResolution(1080, 1920, true);
            QuitCalled = false;
            OpenedUrls.Clear();
            Exceptions.Clear();
            suspend = 0; creatingAsset = 0;
            EventSystems.EventSystem.current = null;
        }

        public static void Step()
        {
            if (inFrame) throw new InvalidOperationException("Engine.Step inside a frame");
            inFrame = true;
            try
            {
                frameCount++;
                unscaledDeltaTime = FrameStep;
                deltaTime = FrameStep * timeScale;
                unscaledTime += unscaledDeltaTime;
                time += deltaTime;
                Input.BeginFrame();
                ProcessLoads();

                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour mb && !mb.started && mb.enabledCalled && mb.Alive)
                    {
                        mb.started = true;
                        if (Send(mb, "Start") is System.Collections.IEnumerator e) StartCoroutine(mb, e);
                    }
                PhysicsStep();
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour mb && mb.started && mb.enabledCalled && mb.Alive) Send(mb, "Update");
                ResumeCoroutines(false);
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour mb && mb.started && mb.enabledCalled && mb.Alive) Send(mb, "LateUpdate");
                inEndOfFrame = true;
                ResumeCoroutines(true);
                inEndOfFrame = false;
                ProcessDestroys();
                ProcessLoads();
            }
            finally { inFrame = false; inEndOfFrame = false; }
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
            for (int i = 0; i < n; i++) Step();
        }

        // Steps until cond holds (checked before each frame and after the last); false on time-out.
        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            int n = (int)Math.Ceiling(maxSeconds / FrameStep - 1e-4);
            for (int i = 0; i < n; i++)
            {
                if (cond()) return true;
                Step();
            }
            return cond();
        }

        public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

        public static void ApplicationQuit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static bool QuitCalled { get; internal set; }
        public static List<string> OpenedUrls { get; } = new List<string>();
        // Exceptions thrown by game code that the engine caught and logged, as Unity does.
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        public static void Press(float x, float y) => Input.Press(x, y);
        public static void Release() => Input.ReleasePointer();
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        // The active scene objects (DontDestroyOnLoad ones included), in creation order.
        public static List<GameObject> LiveObjects()
        {
            var l = new List<GameObject>();
            foreach (var go in objects) if (go.Alive && go.activeInHierarchy) l.Add(go);
            return l;
        }

        // ---- state ----

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static int suspend;       // > 0: no lifecycle messages (scene and clone building)
        internal static int creatingAsset; // > 0: new GameObjects are prefab assets
        internal static bool inFrame, inEndOfFrame;
        internal static double time, unscaledTime;
        internal static int frameCount;
        internal static float deltaTime = FrameStep, unscaledDeltaTime = FrameStep, timeScale = 1f;
        static readonly List<(Object obj, double due)> pendingDestroys = new List<(Object, double)>();
        static bool compact;

        // ---- lifecycle ----

        internal static void Refresh(GameObject go)
        {
            if (suspend > 0 || go.isAsset || go.destroyed) return;
            foreach (var g in new List<GameObject>(go.transform.Walk()))
                foreach (var c in g.components.ToArray()) RefreshComponent(c);
        }

        // Brings one component's Awake/OnEnable/OnDisable state in line with its object.
        internal static void RefreshComponent(Component c)
        {
            if (suspend > 0 || c.destroyed || c.go is null || c.go.isAsset || c.go.destroyed) return;
            bool active = c.go.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (!c.Alive) return;
                active = c.go.activeInHierarchy;
            }
            bool want = active && !(c is Behaviour b && !b.enabled);
            if (want && !c.enabledCalled) { c.enabledCalled = true; Send(c, "OnEnable"); }
            else if (!want && c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
            if (!active && c is MonoBehaviour mb) StopAllCoroutines(mb);
        }

        static void Broadcast(string message, object arg)
        {
            foreach (var c in components.ToArray())
                if (c.Alive && c.enabledCalled) Send(c, message, arg);
        }

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var m)) return m;
            if (type.Assembly != typeof(Object).Assembly)
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) { m = mi; break; }
            messageCache[(type, name)] = m;
            return m;
        }

        // Calls a message method if the object's class (or a base class) declares one; an
        // exception is logged, as Unity does, and not passed on.
        internal static object Send(object target, string name, object arg = null)
        {
            var m = FindMessage(target.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                if (arg == null || !ps[0].ParameterType.IsInstanceOfType(arg)) return null;
                args = new[] { arg };
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object o, float t) => pendingDestroys.Add((o, time + Math.Max(0, t)));

        static void ProcessDestroys()
        {
            var due = new List<Object>();
            pendingDestroys.RemoveAll(p => { if (p.due <= time + 1e-9) { due.Add(p.obj); return true; } return false; });
            foreach (var o in due) DestroyNow(o);
            Compact();
        }

        internal static void Compact()
        {
            if (!compact) return;
            compact = false;
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform _: Debug.LogError("Can't destroy Transform component of '" + o.name + "'."); break;
                case Component c:
                    if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                    if (c is MonoBehaviour mb) StopAllCoroutines(mb);
                    if (c.awoken) Send(c, "OnDestroy");
                    c.destroyed = true;
                    c.go?.components.Remove(c);
                    compact = true;
                    break;
                default: o.destroyed = true; break;
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            var all = new List<GameObject>(go.transform.Walk());
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    if (c.enabledCalled) { c.enabledCalled = false; Send(c, "OnDisable"); }
                    if (c is MonoBehaviour mb) StopAllCoroutines(mb);
                }
            foreach (var g in all)
            {
                foreach (var c in g.components.ToArray())
                {
                    if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
            var t = go.transform;
            t.parentT?.children.Remove(t);
            t.parentT = null;
            compact = true;
        }
    }
}
