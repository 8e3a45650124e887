// Part of the stand-in for the Unity engine: Animator, audio, physics (Collider, Rigidbody,
// Physics.Raycast), Camera projection, renderers, materials and the blank art placeholders
// (Sprite, AudioClip, Texture, Font, RuntimeAnimatorController).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---- art placeholders ----
    public class Texture : Object { }
    public class Sprite : Object { }
    public class Font : Object { }
    public class RuntimeAnimatorController : Object { }
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name; color = source.color;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
        }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
        /// <summary>
        /// Only "_Color" is kept, as color; other colour names and every SetFloat change nothing,
        /// while Unity stores values for the shader's properties.
        /// </summary>
        public void SetColor(string name, Color value) { if (name == "_Color") color = value; }
        public void SetFloat(string name, float value) { }
    }

    // Kept as scene data only; never evaluated by the game.
    [Serializable]
    public class AnimationCurve { }

    // ---- animation ----
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public int nameHash => fullPathHash;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop => false;
        internal string stateName;
        public bool IsName(string name) => name == stateName;
    }

    // Keeps its parameters; the current state always reports itself finished (normalizedTime 1).
    // The state hash changes on Play and when the controller is swapped.
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        RuntimeAnimatorController controller;
        string state = "Entry";
        int serial;
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool isInitialized => true;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; NewState((value is null ? "" : value.name) + "/Entry"); }
        }

        void NewState(string name) { state = name; serial++; }
        public static int StringToHash(string name)
        {
            unchecked { int h = 17; foreach (char c in name ?? "") h = h * 31 + c; return h; }
        }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>
        /// The trigger stays true until ResetTrigger, since no transition here reads it; in Unity,
        /// a transition that fires on it clears it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;

        public void Play(string stateName) => NewState(stateName);
        public void Play(string stateName, int layer) => NewState(stateName);
        public void Play(string stateName, int layer, float normalizedTime) => NewState(stateName);
        /// <summary>
        /// A state played by hash is named "#" followed by the number, so IsName with the state's
        /// own name is false here, while Unity's IsName matches it.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) => NewState("#" + stateNameHash);
        public void CrossFade(string stateName, float duration) => NewState(stateName);
        public void Rebind() => NewState(state);
        /// <summary>
        /// Nothing advances here; in Unity, this steps the animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
        {
            fullPathHash = StringToHash(state + "#" + serial),
            shortNameHash = StringToHash(state),
            normalizedTime = 1f,
            length = 1f,
            speed = speed,
            stateName = state,
        };
    }

    // ---- audio (nothing is heard; the settings are kept) ----
    public class AudioSource : Behaviour
    {
        double playStart;
        bool playing;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public float time { get; set; }
        public bool isPlaying => playing && (loop || (clip is not null && Engine.time < playStart + clip.length));
        public void Play() { playing = true; playStart = Engine.time; }
        /// <summary>
        /// Both delays are ignored and isPlaying counts from this call; Unity starts the clip only
        /// after the delay.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void UnPause() => playing = true;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // ---- physics ----
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.GetComponent<Rigidbody>();
    }

    // A unit box around the transform's position, scaled by lossyScale.
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Abs(transform.lossyScale));
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            if (!bounds.IntersectRay(ray, out float d) || d > maxDistance) return false;
            // The normal is the ray turned back, not the outward normal of the struck face that
            // Unity reports.
            hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this, normal = -ray.direction };
            return true;
        }
    }

    // Moved by Engine's physics step: gravity, then velocity, written back to transform.position.
    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        /// <summary>
        /// drag and angularDrag are kept, but PhysicsStep never uses them, while Unity slows the
        /// body by them each step.
        /// </summary>
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// Moves the transform at once; Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => position = p;
        public void MoveRotation(Quaternion r) => rotation = r;
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>
        /// The change reaches velocity at once, so reading it right after AddForce already shows
        /// it; Unity applies added forces at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += Change(force, mode);
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
        public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(torque, mode);
        public void Sleep() { velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() { }
        Vector3 Change(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return Vector3.zero;
            switch (mode)
            {
                case ForceMode.Impulse: return f / mass;
                case ForceMode.VelocityChange: return f;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                default: return f * Time.fixedDeltaTime / mass;
            }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray) => Raycast(ray, out _, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray, out _, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);

        // Nearest hit among the enabled colliders of active objects on the masked layers.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            bool found = false;
            foreach (var c in Engine.components)
            {
                if (!(c is Collider col) || !col.Alive || !col.enabled || !col.go.activeInHierarchy) continue;
                if ((layerMask & (1 << col.go.layer)) == 0) continue;
                if (col.Raycast(ray, out var h, maxDistance) && (!found || h.distance < hit.distance)) { hit = h; found = true; }
            }
            return found;
        }
    }

    public static partial class Engine
    {
        static void PhysicsStep()
        {
            // Bodies advance by Engine's deltaTime with no collision response; Unity steps physics
            // at fixedDeltaTime and resolves contacts.
            float dt = deltaTime;
            if (dt <= 0) return;
            foreach (var c in components.ToArray())
            {
                if (!(c is Rigidbody rb) || !rb.Alive || rb.isKinematic || !rb.go.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += Physics.gravity * dt;
                rb.transform.position += rb.velocity * dt;
                var w = rb.angularVelocity;
                if (w.sqrMagnitude > 0)
                    rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * rb.transform.rotation;
            }
        }
    }

    // ---- camera: a plain perspective (or orthographic) projection from the transform ----
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect => pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in Engine.components)
                    if (c is Camera cam && cam.isActiveAndEnabled && !cam.go.isAsset)
                    {
                        if (cam.go.tag == "MainCamera") return cam;
                        first ??= cam;
                    }
                // With no active camera tagged MainCamera, the first active one is returned; Unity
                // gives null in that case.
                return first;
            }
        }

        // Camera-space point (x right, y up, z forward) on the plane at depth z for a screen point.
        Vector3 CameraSpace(Vector3 screen, float z)
        {
            Rect p = pixelRect;
            float nx = p.width > 0 ? (screen.x - p.x) / p.width * 2 - 1 : 0;
            float ny = p.height > 0 ? (screen.y - p.y) / p.height * 2 - 1 : 0;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * t * aspect * z, ny * t * z, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var tr = transform;
            Vector3 near = tr.position + tr.rotation * CameraSpace(position, nearClipPlane);
            Vector3 dir = orthographic ? tr.rotation * Vector3.forward : near - tr.position;
            return new Ray(near, dir);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * CameraSpace(position, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Rect p = pixelRect;
            float nx, ny;
            if (orthographic) { nx = l.x / (orthographicSize * aspect); ny = l.y / orthographicSize; }
            else
            {
                float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
                nx = l.x / (z * t * aspect); ny = l.y / (z * t);
            }
            return new Vector3(p.x + (nx + 1) / 2 * p.width, p.y + (ny + 1) / 2 * p.height, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(pixelRect.x + v.x * pixelRect.width, pixelRect.y + v.y * pixelRect.height, v.z));
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var s = WorldToScreenPoint(w); var p = pixelRect;
            return new Vector3(p.width > 0 ? (s.x - p.x) / p.width : 0, p.height > 0 ? (s.y - p.y) / p.height : 0, s.z);
        }
    }

    // ---- rendering (display only; values kept) ----
    public class Renderer : Component
    {
        Material shared;
        [NonSerialized] Material own;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Visible means enabled on an active object; in Unity, it means some camera renders it.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material sharedMaterial { get => shared; set { shared = value; own = null; } }
        // The first read gives this renderer its own copy, as in Unity.
        public Material material
        {
            get
            {
                if (own is null) { own = shared is null ? new Material() : new Material(shared); shared = own; }
                return own;
            }
            set { shared = own = value; }
        }
        /// <summary>
        /// Only one material is held: the getter wraps just that one and the setter keeps only the
        /// first, where Unity keeps every slot.
        /// </summary>
        public Material[] materials { get => new[] { material }; set => material = value != null && value.Length > 0 ? value[0] : null; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
        /// <summary>
        /// Copies the whole array, so positionCount becomes its length; Unity's SetPositions leaves
        /// positionCount as it was set.
        /// </summary>
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
