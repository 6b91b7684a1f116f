// Stand-in for the Unity engine's services: Time, Application, Debug, Input, Screen, SystemInfo, PlayerPrefs,
// QualitySettings, RenderSettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static float s_lastReal;
        static bool s_begun;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float realtimeSinceStartup { get { return Engine.RealTime; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get { return Engine.FrameCount; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void BeginFrame(float real)
        {
            float dt = s_begun ? real - s_lastReal : 0f;
            s_begun = true;
            s_lastReal = real;
            unscaledDeltaTime = dt;
            deltaTime = Math.Min(dt, maximumDeltaTime) * timeScale;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, WP8Player = 20
    }

    public static class Application
    {
        static string s_persistent;
        /// <summary>
        /// This stub always reports LinuxPlayer and never the editor, whatever machine runs it,
        /// unlike Unity, which reports the actual platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static bool runInBackground { get; set; }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "Cache"); } }

        /// <summary>A folder in the working directory, made on first use; a test may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                // The stub creates a PersistentData folder in the working directory, unlike Unity,
                // which uses a per-platform user data folder.
                if (s_persistent == null) SetPersistentDataPath(Path.Combine(Directory.GetCurrentDirectory(), "PersistentData"));
                return s_persistent;
            }
        }
        public static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            s_persistent = path;
            PlayerPrefs.Reload();
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
            // as Unity does before the player quits: every script's OnApplicationQuit
            foreach (Object o in Object.FindObjectsOfType(typeof(GameObject)))
                ((GameObject)o).SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
        }
        public static void CancelQuit() { Engine.QuitRequested = false; }
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        /// <summary>
        /// The stub only logs the address, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>Logs go to standard output.</summary>
    public static class Debug
    {
        static readonly object s_lock = new object();
        public static bool isDebugBuild { get { return true; } }
        public static event Action<string, LogType> LogWritten;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix = type == LogType.Error || type == LogType.Exception ? "Error: " : type == LogType.Warning ? "Warning: " : string.Empty;
            lock (s_lock) Console.Out.WriteLine(prefix + text);
            Action<string, LogType> h = LogWritten;
            if (h != null) h(text, type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void Break() { }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    /// <summary>Keys, GUI text and the one finger on the screen (as mouse button 0) come from what the host delivers.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        /// <summary>The host presses a key: it is down during the next frame.</summary>
        public static void PressKey(KeyCode key) { lock (s_queued) s_queued.Add(key); }

        static Vector3 s_mouse;
        static bool s_held, s_pressQueued, s_releaseQueued, s_pressed, s_released;

        /// <summary>The host's finger: put down on (or moved to) that screen point, in pixels from the bottom left.</summary>
        public static void Touch(float x, float y) { lock (s_queued) { s_mouse = new Vector3(x, y, 0); if (!s_held) s_pressQueued = true; s_held = true; } }
        /// <summary>The finger lifted.</summary>
        public static void Release() { lock (s_queued) { if (s_held) s_releaseQueued = true; s_held = false; } }

        internal static void BeginFrame()
        {
            lock (s_queued)
            {
                s_down.Clear(); s_down.UnionWith(s_queued); s_queued.Clear();
                s_pressed = s_pressQueued; s_released = s_releaseQueued; s_pressQueued = s_releaseQueued = false;
            }
        }
        internal static void EndFrame() { s_down.Clear(); s_pressed = s_released = false; }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        /// <summary>
        /// A queued key is in s_down for exactly one frame, so GetKeyUp is true in the same frame
        /// as GetKeyDown, unlike Unity, where it is true only in the frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return s_down.Contains(key); }
        /// <summary>
        /// The stub reports GetKey only for the one frame after PressKey, unlike Unity, which keeps
        /// it true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return s_down.Contains(key); }
        /// <summary>
        /// The stub always returns false, unlike Unity, which reads the named virtual button from
        /// the input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_released; }
        public static Vector3 mousePosition { get { return s_mouse; } }
        /// <summary>
        /// The stub always gives 0, so the host's finger shows up only through the mouse calls,
        /// unlike Unity, which counts the current touches.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static bool multiTouchEnabled { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
        /// <summary>
        /// The stub gives a fixed 160, unlike Unity, which reports the display's actual DPI.
        /// </summary>
        public static float dpi { get { return 160f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The stub returns the machine name, unlike Unity, which returns a per-device identifier.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        public static int currentLevel { get; private set; }
        public static void SetQualityLevel(int index) { currentLevel = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { currentLevel = index; }
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static FogMode fogMode { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static float fogDensity { get; set; }
        public static Color ambientLight { get; set; }
    }

    /// <summary>Values kept in a file under Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null) Reload();
                return s_values;
            }
        }

        internal static void Reload()
        {
            s_values = new Dictionary<string, string>();
            string path = FilePath;
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) s_values[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e"); }
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char n = s[++i];
                sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n == 'e' ? '=' : n);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in Values) sb.Append(Escape(kv.Key)).Append('=').Append(Escape(kv.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// The stub rewrites the whole file on every set, unlike Unity, which writes on Save or on
        /// quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v; int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v; float f;
            return Values.TryGetValue(key, out v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
