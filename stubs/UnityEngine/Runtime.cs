// Stand-in for UnityEngine's runtime services (headless engine): Time, Screen and Application
// (settable by the host), Debug (the console), PlayerPrefs (a text file) and EngineLoop, the
// host's call that runs frames, pauses and quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public sealed class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 440;
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isPlaying { get; set; } = true;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>There is no browser here: the page is only logged.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        internal static void Log(string message, LogType type)
        {
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(message);
            logMessageReceived?.Invoke(message, string.Empty, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(Convert.ToString(message), LogType.Log);
        public static void LogWarning(object message) => Application.Log(Convert.ToString(message), LogType.Warning);
        public static void LogError(object message) => Application.Log(Convert.ToString(message), LogType.Error);
        public static void LogException(Exception exception) => Application.Log(exception.ToString(), LogType.Exception);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
    }

    /// <summary>
    /// Kept in memory, written by Save to playerprefs.txt in the working directory (or the file
    /// that the PLAYERPREFS_FILE environment variable names) and read from it at first use.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> prefs;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";

        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (string[] line in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(l => l.Length == 3))
                    {
                        string key = Uri.UnescapeDataString(line[1]);
                        string value = Uri.UnescapeDataString(line[2]);
                        prefs[key] = line[0] == "int" ? int.Parse(value, CultureInfo.InvariantCulture)
                            : line[0] == "float" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                    }
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void DeleteAll() => Prefs.Clear();

        public static void Save()
        {
            File.WriteAllLines(FilePath, Prefs.Select(p => string.Join("\t",
                p.Value is int ? "int" : p.Value is float ? "float" : "string",
                Uri.EscapeDataString(p.Key),
                Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture)))));
        }

        /// <summary>Forgets what was not saved, as the end of the process does.</summary>
        internal static void Unload() => prefs = null;
    }

    /// <summary>The host's part: runs frames, pauses and quits the player.</summary>
    public static class EngineLoop
    {
        /// <summary>Runs one frame of the given length: Start, Update, coroutines, then the due Destroys.</summary>
        public static void RunFrame(float deltaTime) => Scene.RunFrame(deltaTime);

        public static void Pause(bool paused) => Scene.Broadcast("OnApplicationPause", paused);

        /// <summary>
        /// Ends the player as the process end does: OnApplicationQuit, every object destroyed,
        /// unsaved PlayerPrefs forgotten and the clock back at zero, ready for a new start.
        /// </summary>
        public static void Quit()
        {
            Scene.Broadcast("OnApplicationQuit");
            Scene.DestroyAll();
            PlayerPrefs.Unload();
            Time.now = 0;
        }
    }
}
