// Part of the stand-in for the Unity engine: Time, Input, Screen, Application, SystemInfo,
// QualitySettings, Debug, the JNI classes (AndroidJavaClass/Object, which never throw) and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.deltaTime;
        public static float unscaledDeltaTime => Engine.unscaledDeltaTime;
        /// <summary>
        /// This gives the raw frame time, without the smoothing that Unity applies.
        /// </summary>
        public static float smoothDeltaTime => Engine.deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale
        {
            get => Engine.timeScale;
            set { if (value < 0) Debug.LogError("Time.timeScale is out of range."); else Engine.timeScale = value; }
        }
        public static float time => (float)Engine.time;
        public static float unscaledTime => (float)Engine.unscaledTime;
        // Game time, not the wall clock, so that runs are deterministic.
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelLoadTime);
        public static int frameCount => Engine.frameCount;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    // The pointer and a key press are set by the host (Engine.Press / Engine.Release /
    // Engine.PressKey); touches are never reported.
    public static class Input
    {
        static bool pressed, pendingDown, pendingUp, down, up, held;
        static Vector3 pointer;
        static KeyCode pendingKey, keyDown;

        // A key is down for the next frame only (a tap of a button such as Android's back key).
        internal static void PressKey(KeyCode key) { pendingKey = key; }

        // A press while already held only moves the pointer (a drag), without a new Down edge.
        internal static void Press(float x, float y) { pointer = new Vector3(x, y, 0); if (!pressed) pendingDown = true; pressed = true; }
        internal static void ReleasePointer() { if (pressed || pendingDown) pendingUp = true; pressed = false; }
        internal static void Clear() { pressed = pendingDown = pendingUp = down = up = held = false; pointer = Vector3.zero; pendingKey = keyDown = KeyCode.None; }
        internal static void BeginFrame()
        {
            down = pendingDown; up = pendingUp; held = pressed;
            pendingDown = pendingUp = false;
            keyDown = pendingKey; pendingKey = KeyCode.None;
        }

        public static Vector3 mousePosition => pointer;
        /// <summary>
        /// Only button 0 is ever reported in this stub, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        /// <summary>
        /// Any index gives a default Touch, while Unity throws for an index outside touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => default;
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Only the pointer counts here, so a key from PressKey sets neither anyKey nor anyKeyDown,
        /// although Unity counts every key.
        /// </summary>
        public static bool anyKey => held;
        public static bool anyKeyDown => down;
        /// <summary>
        /// A key from PressKey shows up only in GetKeyDown, for one frame. GetKey and GetKeyUp
        /// answer only for Mouse0, while Unity tracks every key.
        /// </summary>
        public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 && held;
        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Mouse0 ? down : key != KeyCode.None && key == keyDown;
        public static bool GetKeyUp(KeyCode key) => key == KeyCode.Mouse0 && up;
        /// <summary>
        /// Every axis name gives 0, including names that Unity rejects with an ArgumentException.
        /// </summary>
        public static float GetAxis(string name) => 0f;
        public static Vector3 acceleration => Vector3.zero;
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi => 440f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static Rect safeArea => new Rect(0, 0, width, height);
        /// <summary>
        /// Width and height change at once, while Unity applies a new resolution only after the
        /// current frame.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) => SetResolution(w, h, fullscreen);
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
        Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        // Settable here (not in Unity) so that a start or a test can pick the device language.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version => "1.0";
        public static string identifier => "com.standin.badminton";
        public static string productName => "Badminton";
        public static string companyName => "StandIn";
        public static string unityVersion => "2018.4.0f1";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// This is a folder under the system temp path, created on each access, rather than Unity's
        /// per-application persistent folder.
        /// </summary>
        public static string persistentDataPath => Folder("persistent");
        public static string temporaryCachePath => Folder("cache");
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string loadedLevelName => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        public static int loadedLevel => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

        static string Folder(string sub)
        {
            string p = Path.Combine(Path.GetTempPath(), "badminton-standin", sub);
            Directory.CreateDirectory(p);
            return p;
        }

        /// <summary>
        /// Nothing is opened, unlike in Unity: the URL is only printed and recorded in
        /// Engine.OpenedUrls.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL: " + url);
            Engine.OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            // The process keeps running and only Engine.QuitCalled is set, while Unity closes the
            // player.
            Console.WriteLine("Application.Quit");
            Engine.QuitCalled = true;
        }
    }

    public static class SystemInfo
    {
        static string uid;
        // Stable for this machine and user, 32 hex digits as on Android.
        public static string deviceUniqueIdentifier => uid ??= Convert.ToHexString(
            MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
        public static string deviceModel => "StandIn Phone";
        public static string deviceName => "standin";
        public static string operatingSystem => "Android OS 9 / API-28 (stand-in)";
        public static int systemMemorySize => 4096;
        public static string unsupportedIdentifier => "n/a";
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e)
        {
            // One line here; the whole exception is kept in Engine.Exceptions.
            Engine.Exceptions.Add(e);
            string at = e.StackTrace?.TrimStart().Split('\n')[0].Trim();
            Console.WriteLine("Error: " + e.GetType().FullName + ": " + e.Message + (string.IsNullOrEmpty(at) ? "" : " (" + at + ")"));
        }
        public static void LogException(Exception e, Object context) => LogException(e);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + Text(message)); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        static string Text(object m) => m is null ? "Null" : m.ToString();
    }

    // JNI stand-ins: nothing is called; object results are new blank objects, a string result
    // is one fixed id per process, anything else is default.
    public class AndroidJavaObject : IDisposable
    {
        static readonly string standInId = Guid.NewGuid().ToString();
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
        internal string ClassName { get; }
        static T Result<T>()
        {
            if (typeof(T) == typeof(string)) return (T)(object)standInId;
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject("java.lang.Object");
            return default;
        }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Result<T>();
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>();
        public T Get<T>(string fieldName) => Result<T>();
        public T GetStatic<T>(string fieldName) => Result<T>();
        public void Set<T>(string fieldName, T value) { }
        public void SetStatic<T>(string fieldName, T value) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
