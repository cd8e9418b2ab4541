// Unity engine stand-in: time, input, application settings, PlayerPrefs, Resources, JsonUtility,
// Debug, layers, scenes and the editor-only drawing calls (which draw nothing here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        // Kept as doubles, as Unity keeps its clocks, so timers do not drift by a frame.
        private static double s_FixedTime, s_Time, s_UnscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)s_Time; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static int frameCount { get; private set; }
        /// <summary>Scaled frame time; inside FixedUpdate it is the fixed step, as in Unity.</summary>
        public static float deltaTime { get { return Engine.s_InFixedStep ? fixedDeltaTime : unscaledDeltaTime * timeScale; } }

        internal static void Reset()
        {
            timeScale = 1f; fixedDeltaTime = 0.02f; unscaledDeltaTime = 0f; s_Time = s_UnscaledTime = s_FixedTime = 0; frameCount = 0;
        }
        // One frame lasts one fixed step of real time.
        internal static void BeginFrame()
        {
            frameCount++;
            // Unlike Unity, which measures the real time elapsed between frames, this stub makes
            // every frame last exactly fixedDeltaTime, so scaled time advances by fixedDeltaTime
            // times timeScale per frame.
            unscaledDeltaTime = fixedDeltaTime;
            s_UnscaledTime += (double)(decimal)unscaledDeltaTime;
            s_Time += (double)(decimal)unscaledDeltaTime * timeScale;
        }
        /// <summary>Whether scaled time has come to a moment, within float rounding.</summary>
        internal static bool Reached(float moment) { return moment <= s_Time + 1e-5; }
        internal static bool NextFixedStep()
        {
            if (s_FixedTime + (double)(decimal)fixedDeltaTime > s_Time + 1e-6) return false;
            s_FixedTime += (double)(decimal)fixedDeltaTime;
            return true;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Keys, axes, mouse buttons and touches that the host or a test sets for the coming frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_NextDown = new HashSet<KeyCode>(), s_NextUp = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static readonly List<Touch> s_NextTouches = new List<Touch>();
        private static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get { return s_Touches; } }

        // host side
        public static void PressKey(KeyCode key) { s_NextDown.Add(key); }
        public static void ReleaseKey(KeyCode key) { s_NextUp.Add(key); }
        public static void SetAxis(string name, float value) { s_Axes[name] = value; }
        public static void AddTouch(Touch touch) { s_NextTouches.Add(touch); }

        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_NextDown.Clear(); s_NextUp.Clear(); s_Axes.Clear();
            s_NextTouches.Clear(); s_Touches = new Touch[0]; mousePosition = Vector3.zero;
        }
        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (var k in s_NextDown) { s_Down.Add(k); s_Held.Add(k); }
            foreach (var k in s_NextUp) { s_Up.Add(k); s_Held.Remove(k); }
            s_NextDown.Clear(); s_NextUp.Clear();
            s_Touches = s_NextTouches.ToArray();
            s_NextTouches.Clear();
        }
        internal static void EndFrame() { }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key) || s_Down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        private static KeyCode KeyFromName(string name)
        {
            if (name.Length == 1 && char.IsLetter(name[0])) return (KeyCode)Enum.Parse(typeof(KeyCode), name.ToUpperInvariant());
            return (KeyCode)Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true);
        }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static float GetAxis(string name) { return s_Axes.TryGetValue(name, out var v) ? v : 0f; }
        /// <summary>
        /// Returns the same value as GetAxis, which the host sets directly with no smoothing,
        /// whereas Unity smooths GetAxis for keyboard and joystick input and leaves only GetAxisRaw
        /// unsmoothed.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static bool GetButton(string name) { return GetAxis(name) != 0f; }
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports true during the frame a virtual
        /// button is pressed.
        /// </summary>
        public static bool GetButtonDown(string name) { return false; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Every URL that OpenURL was asked to open, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Fixed values in this stub, whereas Unity reports whether the code runs inside the editor
        /// and whether play mode is active.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get; set; }
        public static NetworkReachability internetReachability { get; set; }
        public static string persistentDataPath { get; set; }
        public static bool QuitRequested { get; private set; }

        internal static void Reset(string dataPath)
        {
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.NotReachable;
            persistentDataPath = dataPath ?? persistentDataPath ?? Path.Combine(Path.GetTempPath(), "game-data");
            Directory.CreateDirectory(persistentDataPath);
            OpenedUrls.Clear();
            QuitRequested = false;
        }
        /// <summary>
        /// Only records and logs the URL, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// Only sets QuitRequested and logs, whereas a Unity player shuts the application down.
        /// </summary>
        public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
    }

    /// <summary>Int, float and string preferences, saved as lines in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Reload()
        {
            s_Values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var parts = line.Split('\t');
                if (parts.Length < 3) continue;
                var key = Uri.UnescapeDataString(parts[1]);
                if (parts[0] == "i") s_Values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else if (parts[0] == "f") s_Values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                else s_Values[key] = Uri.UnescapeDataString(parts[2]);
            }
        }
        public static void Save()
        {
            File.WriteAllLines(FilePath, s_Values.Select(p =>
                (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" +
                (p.Value is string s ? Uri.EscapeDataString(s) : Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void SetFloat(string key, float value) { s_Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return s_Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
    }

    /// <summary>Assets the host registered, then text files under the output's Resources folder (any extension).</summary>
    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Object Load(string path)
        {
            if (Engine.s_Assets.TryGetValue(path, out var asset)) return asset;
            var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            // Any matching file comes back as a TextAsset of its text, unlike Unity, which returns
            // the imported asset of its own type.
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    /// <summary>Unity's rules: public (or [SerializeField]) fields of [Serializable] types; no constructors run.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement, type);
        }
        private static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.GetString();
            if (type == typeof(int)) return e.GetInt32();
            if (type == typeof(float)) return e.GetSingle();
            if (type == typeof(double)) return e.GetDouble();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type == typeof(long)) return e.GetInt64();
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt32());
            if (type.IsArray)
            {
                var items = e.EnumerateArray().Select(x => Read(x, type.GetElementType())).ToArray();
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in e.EnumerateArray()) list.Add(Read(x, type.GetGenericArguments()[0]));
                return list;
            }
            var obj = RuntimeHelpers.GetUninitializedObject(type);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(obj, Read(v, f.FieldType));
                else if (f.FieldType == typeof(string)) f.SetValue(obj, "");
            }
            return obj;
        }
    }

    public static class Debug
    {
        private static void Write(string line)
        {
            Engine.Log.Add(line);
            if (Engine.Echo) Console.WriteLine(line);
        }
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// The context object is ignored here, while Unity uses it to highlight that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    }

    /// <summary>Editor scene-view drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    /// <summary>Low-level graphics state: nothing is drawn here.</summary>
    public static class GL
    {
        public static bool invertCulling { get; set; }
        public static void SetRevertBackfacing(bool revertBackFaces) { invertCulling = revertBackFaces; }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable, with fixed defaults, unlike Unity, where these read-only values report the
        /// actual window size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public struct LayerMask
    {
        private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "Climb", "Aim", "Pull", "Player" };
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return name != null; } }
    }


    public static class SceneManager
    {
        private static Scene s_Active;
        /// <summary>
        /// Build indexes come from this fixed list, not from the project's build settings as in
        /// Unity.
        /// </summary>
        private static readonly List<string> s_BuildOrder = new List<string> { "Menu", "Game", "Cave" };
        internal static void Reset() { s_Active = default(Scene); }
        internal static void SetActive(string name) { s_Active = new Scene { name = name, buildIndex = s_BuildOrder.IndexOf(name) }; }
        public static Scene GetActiveScene() { return s_Active; }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(s_BuildOrder[sceneBuildIndex]); }
    }
}
