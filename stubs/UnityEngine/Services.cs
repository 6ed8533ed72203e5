// Stand-in for Unity's Time (simulated: each frame advances by UnityHost.FrameStep), Debug (to
// stdout), Application, PlayerPrefs (kept in a file under persistentDataPath) and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get { return deltaTime; } }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>Stand-in API: where the log goes (stdout by default; null silences it).</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Stand-in API: the errors logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { lock (Errors) Errors.Add(Convert.ToString(message)); Write("Error: ", message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { LogError(e.ToString()); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }

        static void Write(string prefix, object message) { Out?.WriteLine("[log] " + prefix + message); }
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        static string _persistent;

        public static int targetFrameRate = -1;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;
        /// <summary>Stand-in: set by the host (ZOOWORLD_LANGUAGE) or a test.</summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>Stand-in API: the URLs the game asked to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        /// <summary>A writable folder: ZOOWORLD_DATA, or ./persistent; tests set their own.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistent == null) _persistent = Path.GetFullPath(Environment.GetEnvironmentVariable("ZOOWORLD_DATA") ?? "persistent");
                Directory.CreateDirectory(_persistent);
                return _persistent;
            }
            set { _persistent = value; PlayerPrefs.Reload(); }
        }

        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }

        /// <summary>Nothing is drawn here, so the screenshot is a blank image of the screen's size.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }

        public static void Quit() { UnityHost.quit = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Reload() { values = null; }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }

        public static void SetInt(string key, int v) { Set(key, v); }
        public static void SetFloat(string key, float v) { Set(key, v); }
        public static void SetString(string key, string v) { Set(key, v); }
        public static int GetInt(string key, int d = 0) { return Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : d; }
        public static float GetFloat(string key, float d = 0) { return Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : d; }
        public static string GetString(string key, string d = "") { return Values.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : d; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 160;
        public static int sleepTimeout;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
}
