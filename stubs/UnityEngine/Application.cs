// Stand-in for the Unity engine: Application, PlayerPrefs (a JSON file in persistentDataPath) and Debug (lines on standard output).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

    public enum SystemLanguage { English, Japanese }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Taken here from LANG, Japanese when it starts with ja; Unity asks the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;

        // Loaded at the end of the frame.
        public static void LoadLevel(string name) => EngineHost.pending = name;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "SolsaVex");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Data
        {
            get
            {
                if (store != null) return store;
                try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)); }
                catch (Exception) { }
                return store ??= new Store();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each set writes the file at once here; Unity keeps sets in memory until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Data.Strings.Remove(key); Data.Ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Data.Ints.Remove(key); Data.Strings[key] = value; Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        internal static void Drop() => store = null;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
        /// <summary>
        /// LogWarning and LogError print just as Log does here; Unity marks them as warnings and
        /// errors.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log(message);
        public static void Assert(bool condition) { if (!condition) Log("Assertion failed"); }
        public static void Assert(bool condition, string message) { if (!condition) Log("Assertion failed: " + message); }
    }
}
