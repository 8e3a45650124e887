// Part of the stand-in for the Unity engine: scenes without scene files (SceneManager over the
// scene list that the host registers with Engine.RegisterScene), the wiring that stands in for
// the serialized references a scene file holds, and Resources.Load.
//
// A load (sync or async) takes effect at the next frame boundary (see Engine.cs): the objects not
// kept by DontDestroyOnLoad are destroyed, the roots are created and wired, the scene's setup
// runs, then Awake/OnEnable, then OnLevelWasLoaded(index) on every active component; Start comes
// with the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        internal LoadSceneMode mode;
        bool done;
        public bool isDone => done;
        // A load waiting for activation stops at 0.9, as in Unity.
        public float progress => done ? 1f : 0.9f;
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Stored but ignored: ProcessLoads runs loads in queue order. Unity uses priority to order
        /// async operations.
        /// </summary>
        public int priority { get; set; }
        /// <summary>
        /// A handler added after Complete has run is never called here. In Unity, such a late
        /// handler is called at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { done = true; completed?.Invoke(this); }
    }

    public static partial class Engine
    {
        internal class SceneEntry { public string name; public Type[] roots; public Action<GameObject[]> setup; }
        internal static readonly List<SceneEntry> scenes = new List<SceneEntry>();
        internal static int activeScene = -1;
        internal static double levelLoadTime;
        static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();

        internal static AsyncOperation RequestLoad(int index, string name, LoadSceneMode mode)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError(name != null
                    ? "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."
                    : "Cannot load scene: Invalid scene name (empty string) and invalid build index " + index);
                return null;
            }
            var op = new AsyncOperation { sceneIndex = index, mode = mode };
            pendingLoads.Add(op);
            return op;
        }

        // Loads queued before this boundary, in order; one held back by allowSceneActivation
        // holds back those after it.
        static void ProcessLoads()
        {
            foreach (var op in pendingLoads.ToArray())
            {
                if (!op.allowSceneActivation) break;
                pendingLoads.Remove(op);
                LoadNow(op.sceneIndex, op.mode);
                op.Complete();
            }
        }

        static void LoadNow(int index, LoadSceneMode mode)
        {
            var entry = scenes[index];
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentT is null && !go.dontDestroy) DestroyGameObject(go);
                Compact();
                activeScene = index;
                levelLoadTime = time;
            }
            int mark = objects.Count;
            var roots = new GameObject[entry.roots.Length];
            suspend++;
            try
            {
                var created = new List<Component>();
                for (int i = 0; i < roots.Length; i++)
                {
                    roots[i] = new GameObject(entry.roots[i].Name);
                    created.Add(roots[i].AddComponent(entry.roots[i]));
                }
                Wiring.Wire(created, SceneFind);
                entry.setup?.Invoke(roots);
            }
            finally { suspend--; }
            foreach (var go in objects.GetRange(mark, objects.Count - mark))
                if (!go.destroyed && go.transform.parentT is null) Refresh(go);
            foreach (var c in components.ToArray()) RefreshComponent(c);
            foreach (var c in components.ToArray())
                if (c.Alive && c.enabledCalled) Send(c, "OnLevelWasLoaded", index);
        }

        static Component SceneFind(Type t, HashSet<object> held)
        {
            foreach (var c in components)
                if (c.Alive && !c.go.isAsset && t.IsInstanceOfType(c) && !held.Contains(c)) return c;
            return null;
        }
    }

    // Fills null serialized references the way a scene or prefab file would (DESIGN.md, "Scenes,
    // without scene files").
    static class Wiring
    {
        static readonly HashSet<Type> NotAddable = new HashSet<Type> { typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        internal static void Wire(IEnumerable<Component> start, Func<Type, HashSet<object>, Component> find)
        {
            var queue = new Queue<Component>(start);
            while (queue.Count > 0)
            {
                var c = queue.Dequeue();
                if (c.GetType().Assembly == typeof(Object).Assembly) continue;
                var held = new HashSet<object>(ReferenceEqualityComparer.Instance) { c };
                foreach (var f in Serial.Fields(c.GetType()))
                    if (f.GetValue(c) is Object o) held.Add(o);
                WireFields(c, c, find, queue, held, 0);
            }
        }

        static void WireFields(Component owner, object target, Func<Type, HashSet<object>, Component> find, Queue<Component> queue, HashSet<object> held, int depth)
        {
            foreach (var f in Serial.Fields(target.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(target);
                if (t == typeof(string)) { if (v == null) f.SetValue(target, ""); continue; }
                if (t.IsArray) { if (v == null && t.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0)); continue; }
                if (Serial.IsList(t)) { if (v == null) f.SetValue(target, Activator.CreateInstance(t)); continue; }
                if (t == typeof(GameObject))
                {
                    if (v is null) { var g = Child(owner, f.Name); f.SetValue(target, g); held.Add(g); }
                    continue;
                }
                if (typeof(Component).IsAssignableFrom(t))
                {
                    if (!(v is null) || t.IsAbstract || NotAddable.Contains(t)) continue;
                    Component val;
                    if (typeof(Transform).IsAssignableFrom(t)) val = Child(owner, f.Name).transform;
                    else if (t.Assembly == typeof(Object).Assembly) val = Child(owner, f.Name).AddComponent(t);
                    else
                    {
                        val = find(t, held);
                        if (val is null)
                        {
                            val = Child(owner, f.Name).AddComponent(t);
                            queue.Enqueue(val);
                        }
                    }
                    f.SetValue(target, val);
                    held.Add(val);
                    continue;
                }
                if (depth < 8 && Serial.IsPlainSerializable(t))
                {
                    if (v == null) { v = Cloner.New(t); f.SetValue(target, v); }
                    WireFields(owner, v, find, queue, held, depth + 1);
                }
            }
        }

        static GameObject Child(Component owner, string name)
        {
            var g = new GameObject(name);
            g.transform.SetParent(owner.transform, false);
            return g;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> typeByPath = new Dictionary<string, Type>();

        public static Object Load(string path) => Load(path, null);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // One asset per path: a ScriptableObject, or a prefab's root GameObject (Load<T> of a
        // component type gives that component of the prefab).
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (!cache.TryGetValue(path, out var asset) || asset.destroyed)
            {
                asset = Make(path, type);
                if (asset is null) return null;
                cache[path] = asset;
            }
            if (type == null || type == typeof(Object) || type.IsInstanceOfType(asset)) return asset;
            return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        static Object Make(string path, Type type)
        {
            Type named = TypeForPath(path);
            Type t = type == null || type == typeof(Object) || type == typeof(GameObject) ? named : type;
            if (t == null) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (t.IsAbstract && named != null && t.IsAssignableFrom(named)) t = named;
                if (t.IsAbstract || type == typeof(GameObject)) return null;
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar) + ".json");
                if (!File.Exists(file)) return null;
                var so = (ScriptableObject)Cloner.New(t);
                so.name = LastSegment(path);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                Engine.Send(so, "Awake");
                Engine.Send(so, "OnEnable");
                return so;
            }
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || typeof(Transform).IsAssignableFrom(t)) return null;
            return MakePrefab(LastSegment(path), t);
        }

        // A prefab asset: an object outside every scene (no lifecycle, never found, never
        // destroyed by a load), wired as a scene is within its own hierarchy.
        static GameObject MakePrefab(string name, Type comp)
        {
            Engine.creatingAsset++;
            Engine.suspend++;
            try
            {
                var go = new GameObject(name);
                var c = go.AddComponent(comp);
                if (c is Animator a) a.runtimeAnimatorController = new RuntimeAnimatorController { name = name };
                var root = go;
                Wiring.Wire(new[] { c }, (t, held) =>
                {
                    foreach (var g in root.transform.Walk())
                        foreach (var x in g.components)
                            if (t.IsInstanceOfType(x) && !held.Contains(x)) return x;
                    return null;
                });
                return go;
            }
            finally { Engine.suspend--; Engine.creatingAsset--; }
        }

        static string LastSegment(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

        // The project type named by a path: full name with '/' as '.', else the last segment.
        static Type TypeForPath(string path)
        {
            if (typeByPath.TryGetValue(path, out var t)) return t;
            string full = path.Replace('/', '.'), last = LastSegment(path);
            Type byName = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm == typeof(Object).Assembly || asm.IsDynamic) continue;
                string an = asm.GetName().Name;
                if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "netstandard" || an == "mscorlib") continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var x in types)
                {
                    if (x == null || !typeof(Object).IsAssignableFrom(x)) continue;
                    if (x.FullName == full) { t = x; break; }
                    if (byName == null && x.Name == last) byName = x;
                }
                if (t != null) break;
            }
            t ??= byName;
            typeByPath[path] = t;
            return t;
        }

        /// <summary>
        /// Does nothing in this stub. Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
        /// <summary>
        /// Finished before it is returned. In Unity the unload runs as an async operation over
        /// later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int index;
        public string name => index >= 0 && index < Engine.scenes.Count ? Engine.scenes[index].name : "";
        public int buildIndex => index;
        /// <summary>
        /// Only the active scene counts as loaded here, so a scene loaded with Additive reports
        /// false. In Unity it would report true.
        /// </summary>
        public bool isLoaded => index >= 0 && index == Engine.activeScene;
        public bool IsValid() => index >= 0 && index < Engine.scenes.Count;
        /// <summary>
        /// Built from the registered name under a fixed folder. No scene file exists at this path.
        /// </summary>
        public string path => name == "" ? "" : "Assets/Scenes/" + name + ".unity";
    }

    public static class SceneManager
    {
        /// <summary>
        /// At most 1 here, because Additive loads never add a scene. Unity counts each loaded
        /// scene.
        /// </summary>
        public static int sceneCount => Engine.activeScene >= 0 ? 1 : 0;
        public static int sceneCountInBuildSettings => Engine.scenes.Count;
        public static Scene GetActiveScene() => new Scene { index = Engine.activeScene };

        static int IndexOf(string name) => Engine.scenes.FindIndex(s => s.name == name);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(IndexOf(sceneName), sceneName ?? "", mode);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Engine.RequestLoad(sceneBuildIndex, null, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(IndexOf(sceneName), sceneName ?? "", mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Engine.RequestLoad(sceneBuildIndex, null, mode);
    }
}
