// Part of the stand-in for the Unity engine: the object model (Object with fake null, GameObject,
// Component, Behaviour, MonoBehaviour, ScriptableObject) and Instantiate / Destroy.
#pragma warning disable SYSLIB0050 // NonSerialized / [Serializable] are Unity's serialization markers
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName = "";

        public virtual string name { get => objName; set => objName = value ?? ""; }
        public int GetInstanceID() => id;

        // Alive: not destroyed, and (for a component) really attached to a GameObject.
        internal virtual bool Alive => !destroyed;
        internal static bool IsAlive(Object o) => o is not null && o.Alive;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || !a.Alive, bn = b is null || !b.Alive;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is null ? !Alive : ReferenceEquals(this, o);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T c = (T)Cloner.Clone(original, parent, worldPositionStays, null);
            return c;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Clone(original, null, false, (position, rotation));
        public static Object Instantiate(Object original)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Clone(original, null, false, null);
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (obj is not null) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go is null) return;
            // A real scene would hold these objects at the root; here wiring may have made them
            // children, so they are moved to the root first (Unity only keeps root objects).
            if (go.transform.parent is not null) go.transform.SetParent(null, true);
            go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.objects)
            {
                if (!go.Alive || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (var c in go.components) if (c.Alive && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
        /// <summary>
        /// Only components are collected, so FindObjectsOfType&lt;GameObject&gt;() gives an empty
        /// array in this stub, while Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Engine.objects)
            {
                if (!go.Alive || !go.activeInHierarchy) continue;
                foreach (var c in go.components) if (c.Alive && c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        internal Object ShallowClone() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfFlag = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool dontDestroy;
        [NonSerialized] Transform tr;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        /// <summary>
        /// Every GameObject gets a RectTransform in this stub, while a new GameObject in Unity gets
        /// a plain Transform, so a test for RectTransform succeeds on any object here.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            isAsset = Engine.creatingAsset > 0;
            if (!isAsset) Engine.objects.Add(this);
            tr = new RectTransform();
            tr.Attach(this);
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t is not null; t = t.parentT)
                    if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }
        public bool isStatic { get; set; }
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted and null becomes "Untagged", while Unity throws for a tag that is
        /// not defined in the project.
        /// </summary>
        public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
        public bool CompareTag(string t) => tagName == t;
        /// <summary>
        /// This is always the active scene, while Unity gives the scene that the object belongs to.
        /// </summary>
        public UnityEngine.SceneManagement.Scene scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene();

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            activeSelfFlag = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            var c = (Component)Cloner.New(type);
            c.Attach(this);
            Engine.RefreshComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c.Alive && c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (c.Alive && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (c.Alive && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in components) if (c.Alive && c is T t) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in tr.Walk())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            foreach (var go in tr.Walk())
                if (includeInactive || go.activeInHierarchy) l.AddRange(go.GetComponents<T>());
            return l.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t is not null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy) continue;
                var c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            for (Transform t = tr; t is not null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy) l.AddRange(t.go.GetComponents<T>());
            return l.ToArray();
        }

        /// <summary>
        /// Only an exact name match among active objects is found, so a path such as
        /// "Parent/Child", which Unity resolves through the hierarchy, finds nothing in this stub.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.objects)
                if (go.Alive && go.activeInHierarchy && go.name == name) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag)
        {
            var a = FindGameObjectsWithTag(tag);
            return a.Length > 0 ? a[0] : null;
        }
        /// <summary>
        /// A tag that is not defined gives an empty array here, and so null from
        /// FindGameObjectWithTag, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            foreach (var go in Engine.objects)
                if (go.Alive && go.activeInHierarchy && go.tagName == tag) l.Add(go);
            return l.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, enabledCalled, started;

        internal override bool Alive => !destroyed && go is not null;
        internal void Attach(GameObject owner)
        {
            go = owner;
            owner.components.Add(this);
            if (!owner.isAsset) Engine.components.Add(this);
        }

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go is null ? base.name : go.name; set { if (go is null) base.name = value; else go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; if (go is not null) Engine.RefreshComponent(this); }
        }
        public bool isActiveAndEnabled => Alive && isEnabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopAllCoroutines(this);
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Cloner.New(type);
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }
    }

    // Instantiate's deep copy, and instance creation without a parameterless constructor.
    static class Cloner
    {
        internal static object New(Type t)
        {
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                try { return ctor.Invoke(null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? pose)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)New(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), typeof(ScriptableObject));
                copy.name = so.name + "(Clone)";
                Engine.Send(copy, "Awake");
                Engine.Send(copy, "OnEnable");
                return copy;
            }
            GameObject srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo is null)
            {
                var o = original.ShallowClone();
                o.id = ++Object.nextId;
                o.name = original.name + "(Clone)";
                return o;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.suspend++;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                    if (pair.Key is Component sc && !(sc is Transform))
                        CopyFields(sc, pair.Value, map, typeof(Component));
                root.name = srcGo.name + "(Clone)";
                var t = root.transform;
                if (pose.HasValue) { t.localPosition = pose.Value.Item1; t.localRotation = pose.Value.Item2; }
                else { t.localPosition = srcGo.transform.position; t.localRotation = srcGo.transform.rotation; }
                t.localScale = srcGo.transform.localScale;
                if (parent is not null)
                {
                    if (pose.HasValue || worldStays) t.SetParent(parent, true);
                    else
                    {
                        t.SetParent(parent, false);
                        t.localPosition = srcGo.transform.localPosition;
                        t.localRotation = srcGo.transform.localRotation;
                    }
                }
            }
            finally { Engine.suspend--; }
            Engine.Refresh(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name);
            dst.activeSelfFlag = src.activeSelfFlag;
            dst.layer = src.layer;
            dst.tag = src.tag;
            map[src] = dst;
            var st = src.transform; var dt = dst.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; }
            foreach (var c in src.components)
            {
                if (c is Transform || !c.Alive) continue;
                var n = (Component)New(c.GetType());
                n.Attach(dst);
                map[c] = n;
            }
            foreach (var ch in st.children)
            {
                var cc = CloneTree(ch.go, map);
                cc.transform.SetParent(dt, false);
            }
            return dst;
        }

        // Copies the serialized fields (for engine classes: every field not marked
        // [NonSerialized]) from src to dst, declared below stopAt.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type stopAt, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine ? f.IsNotSerialized : !Serial.IsSerialized(f)) continue;
                    if (CopyValue(f.GetValue(src), f.FieldType, map, depth, out object v)) f.SetValue(dst, v);
                }
            }
        }

        static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v is null) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return true;
            if (depth > 10) return false;
            if (v is Array a)
            {
                var et = t.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) if (CopyValue(a.GetValue(i), et, map, depth + 1, out var e)) na.SetValue(e, i);
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) nl.Add(CopyValue(x, et, map, depth + 1, out var e) ? e : null);
                result = nl; return true;
            }
            if (Serial.IsPlainSerializable(t))
            {
                var n = New(t);
                CopyFields(v, n, map, typeof(object), depth + 1);
                result = n; return true;
            }
            return false;
        }
    }
}
