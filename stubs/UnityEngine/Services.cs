// Stand-in for Unity's Time (simulated: each frame advances by UnityHost.FrameStep), Debug (to
// stdout), Application and Screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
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
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { lock (Errors) Errors.Add(Convert.ToString(message)); Write("Error: ", message); }
        public static void LogException(Exception e) { LogError(e.ToString()); }
        public static void DrawLine(Vector3 start, Vector3 end) { }

        static void Write(string prefix, object message) { Out?.WriteLine("[log] " + prefix + message); }
    }

    public enum ThreadPriority { BelowNormal = 1, High = 4 }

    public enum SystemLanguage
    {
        Arabic, Chinese, English, French, German, Italian, Japanese, Portuguese, Russian, Spanish, Thai, ChineseSimplified, ChineseTraditional
    }

    public static class Application
    {
        static string _persistent;

        public static int targetFrameRate = -1;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;
        /// <summary>Stand-in: the device's language is English.</summary>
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
            set { _persistent = value; }
        }

        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }

        /// <summary>Nothing is drawn here, so the screenshot is a blank image of the screen's size.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }
}
