// Stand-in for the engine's platform services: Debug (console log, kept for tests to read), Application, PlayerPrefs
// (a file in the data folder), Screen/Resolution, QualitySettings, JsonUtility, ScreenCapture and the inspector
// attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public class Debug
    {
        // Every message logged since the last Clear (or Host.Reset), and the errors among them.
        public static readonly List<string> Lines = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static void Clear() { Lines.Clear(); Errors.Clear(); }

        public static void Log(object message) => write(LogType.Log, message);
        public static void LogError(object message) => write(LogType.Error, message);
        public static void LogException(Exception exception) => write(LogType.Exception, exception);

        private static void write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Lines.Add(text);
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(text);
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : "Error: ";
            Console.Out.WriteLine(prefix + text);
        }
    }

    public class Application
    {
        /// <summary>
        /// This is a fixed value here, while Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// This is always true here, while in the Unity editor it is false outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        // Set by Quit(); the host reads it and ends the program.
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    // Kept in playerprefs.json in the data folder, written on every change.
    public class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, string> strings = new Dictionary<string, string>();
            public Dictionary<string, int> ints = new Dictionary<string, int>();
        }

        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string file => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        internal static void reload() => loadedFrom = null;

        private static Dictionary<string, object> prefs
        {
            get
            {
                string path = file;
                if (loadedFrom == path) return values;
                loadedFrom = path;
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                {
                    Store s = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options);
                    foreach (var kv in s.strings) values[kv.Key] = kv.Value;
                    foreach (var kv in s.ints) values[kv.Key] = kv.Value;
                }
                return values;
            }
        }

        /// <summary>
        /// Each set writes the file at once here, while Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        private static void set(string key, object value) { prefs[key] = value; Save(); }
        private static T get<T>(string key, T defaultValue) => prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static void SetString(string key, string value) => set(key, value);
        public static void SetInt(string key, int value) => set(key, value);
        public static string GetString(string key, string defaultValue = "") => get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => get(key, defaultValue);
        public static bool HasKey(string key) => prefs.ContainsKey(key);

        public static void Save()
        {
            var s = new Store();
            foreach (var kv in prefs)
            {
                if (kv.Value is string str) s.strings[kv.Key] = str;
                else if (kv.Value is int i) s.ints[kv.Key] = i;
            }
            File.WriteAllText(file, JsonSerializer.Serialize(s, options));
        }
    }

    public enum FullScreenMode { FullScreenWindow = 1, Windowed = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public sealed class Screen
    {
        private static int refreshRate = 60;
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static bool fullScreen
        {
            get { return fullScreenMode != FullScreenMode.Windowed; }
            set { fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = refreshRate };

        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen, 0);
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            fullScreen = fullscreen;
            SetResolution(width, height, fullScreenMode, preferredRefreshRate);
        }
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate = 0)
        {
            // The new size applies at once here, while Unity applies a resolution change at the
            // end of the frame.
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
            if (preferredRefreshRate > 0) refreshRate = preferredRefreshRate;
        }

        internal static void reset() => SetResolution(1920, 1080, FullScreenMode.FullScreenWindow, 60);
    }

    public sealed class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    // Public fields only, as the engine's serializer does.
    public static class JsonUtility
    {
        /// <summary>
        /// Private fields marked SerializeField are left out here, whereas Unity's JsonUtility
        /// writes them as well as public fields.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { fieldsOnly } },
        };

        private static void fieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo)) info.Properties.RemoveAt(i);
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class ScreenCapture
    {
        // A 1x1 black image: there is no rendered frame to capture here.
        private const string blankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR42mNgYGAAAAAEAAHI6uv5AAAAAElFTkSuQmCC";
        /// <summary>
        /// superSize is ignored here, while Unity scales the capture by it and writes the file once
        /// the frame has rendered.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize) => File.WriteAllBytes(filename, Convert.FromBase64String(blankPng));
    }

    [AttributeUsage(AttributeTargets.All)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
