// Stand-in for the Unity engine (UnityEngine.Time, Input, Touch, TouchPhase, KeyCode, Screen, Application,
// NetworkReachability, Debug, PlayerPrefs, SendMessageOptions, HideFlags and the script attributes): plain,
// written from the game's calls; no engine code. The host (Host.cs) drives the clock, the input and the screen.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [System.Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public sealed class Time
    {
        internal static float frameDelta;          // scaled length of the current frame
        internal static double scaledTime, fixedTimeValue;  // kept in double so long runs stay exact
        internal static bool inFixedStep;
        internal static int frames;
        static float scale = 1f;
        static float fixedStep = 0.02f;

        // In FixedUpdate (a fixed step), deltaTime is the fixed step, as in the engine.
        public static float deltaTime { get { return inFixedStep ? fixedStep : frameDelta; } }
        public static float unscaledDeltaTime { get { return Host.FrameTime; } }
        public static float time { get { return (float)(inFixedStep ? fixedTimeValue : scaledTime); } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedStep; }
            set { fixedStep = value <= 0f ? 0.0001f : value; }
        }

        internal static void Reset()
        {
            frameDelta = 0f;
            scaledTime = fixedTimeValue = 0.0;
            inFixedStep = false;
            frames = 0;
            scale = 1f;
            fixedStep = 0.02f;
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Key codes with the values the engine gives them (letters and digits are their ASCII codes).
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55,
        Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108,
        M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120,
        Y = 121, Z = 122, Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public sealed class Input
    {
        internal static Vector3 mouse;
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly bool[] buttonHeld = new bool[3];
        internal static readonly bool[] buttonDown = new bool[3];
        internal static readonly bool[] buttonUp = new bool[3];
        internal static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetMouseButton(int button) { return Button(buttonHeld, button); }
        public static bool GetMouseButtonDown(int button) { return Button(buttonDown, button); }
        public static bool GetMouseButtonUp(int button) { return Button(buttonUp, button); }

        static bool Button(bool[] states, int button) { return button >= 0 && button < states.Length && states[button]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static int touchCount { get { return touchList.Length; } }

        // End of frame: Down and Up last one frame.
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            for (int i = 0; i < 3; i++) buttonDown[i] = buttonUp[i] = false;
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            for (int i = 0; i < 3; i++) buttonHeld[i] = false;
            mouse = Vector3.zero;
            touchList = new Touch[0];
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// The size is whatever the host sets, starting at 1280 by 720; no real window is measured,
        /// unlike Unity, which reports the current window or display.
        /// </summary>
        internal static int screenWidth = 1280, screenHeight = 720;

        public static int width { get { return screenWidth; } }
        public static int height { get { return screenHeight; } }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public sealed class Application
    {
        internal static int level;
        internal static string levelName = "";
        /// <summary>
        /// Reports a local-network connection until the host changes it; nothing is probed, unlike
        /// Unity, which asks the device for its connection state.
        /// </summary>
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Level loads asked for this frame, done at its end: (index or -1, name or null, additive).
        internal static readonly List<KeyValuePair<object, bool>> pendingLoads = new List<KeyValuePair<object, bool>>();

        public static int loadedLevel { get { return level; } }
        public static NetworkReachability internetReachability { get { return reachability; } }

        public static void LoadLevel(int index) { pendingLoads.Add(new KeyValuePair<object, bool>(index, false)); }
        public static void LoadLevel(string name) { pendingLoads.Add(new KeyValuePair<object, bool>(name, false)); }
        public static void LoadLevelAdditive(int index) { pendingLoads.Add(new KeyValuePair<object, bool>(index, true)); }
        public static void LoadLevelAdditive(string name) { pendingLoads.Add(new KeyValuePair<object, bool>(name, true)); }
    }

    public sealed class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(System.Exception exception) { Write("Exception: ", exception); }

        static void Write(string prefix, object message)
        {
            // Messages go to standard output with a text prefix and are dropped entirely while
            // Host.Quiet is set, unlike Unity, which always records them with a stack trace in its
            // console and log.
            if (Host.Quiet) return;
            System.Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    // Saved values, kept in a plain text file (one "kind<TAB>key<TAB>value" line each, kind i or s) written on every change,
    // so they survive the process. The file is Host.PlayerPrefsPath.
    public sealed class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != Host.PlayerPrefsPath) Load();
                return values;
            }
        }

        internal static void Load()
        {
            loadedFrom = Host.PlayerPrefsPath;
            values = new Dictionary<string, object>();
            if (!File.Exists(loadedFrom)) return;
            foreach (var line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), text = Unescape(parts[2]);
                if (parts[0] == "i") values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                else values[key] = text;
            }
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string kind = kv.Value is int ? "i" : "s";
                string text = System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            var dir = Path.GetDirectoryName(Path.GetFullPath(loadedFrom));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(loadedFrom, sb.ToString(), Encoding.UTF8);
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every change rewrites the whole file at once, unlike Unity, which keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    // --- attributes the scripts carry (the stand-in reads RequireComponent; the rest are markers) ---

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute { }

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : System.Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class RangeAttribute : System.Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class TooltipAttribute : System.Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : System.Attribute { }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class AddComponentMenu : System.Attribute
    {
        /// <summary>
        /// The menu name is ignored here, unlike Unity, where the editor uses it to place the
        /// script in the Add Component menu.
        /// </summary>
        public AddComponentMenu(string menuName) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : System.Attribute
    {
        internal readonly System.Type[] types;
        public RequireComponent(System.Type requiredComponent) { types = new[] { requiredComponent }; }
        public RequireComponent(System.Type requiredComponent, System.Type requiredComponent2) { types = new[] { requiredComponent, requiredComponent2 }; }
    }
}
