// Stand-in for the Unity engine's runtime services: Time (advanced by Host's frames), Debug, Application, Input,
// PlayerPrefs (kept in a JSON file), JsonUtility and the coroutine yield instructions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();

        public static void Log(object message)
        {
            if (unityLogger.logEnabled)
            {
                Console.WriteLine(message);
            }
        }

        /// <summary>
        /// This stub sends warnings and errors to Log, so they print to standard output exactly
        /// like plain messages, whereas the engine's Debug records them in its log as warnings and
        /// errors.
        /// </summary>
        public static void LogWarning(object message)
        {
            Log(message);
        }

        public static void LogError(object message)
        {
            Log(message);
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        French,
        German,
        Japanese,
        Korean,
        Spanish,
        ChineseSimplified,
        ChineseTraditional,
        Unknown
    }

    public static class Application
    {
        /// <summary>The device's network; the host may set it.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            // Only prints the URL, while the engine's Application.OpenURL hands it to the system
            // to open, for example in a browser.
            Console.WriteLine("[OpenURL] " + url);
        }
    }

    public static class Input
    {
        public static bool multiTouchEnabled = true;
    }

    /// <summary>
    /// Values by key. Save writes them all to a JSON file: the path in the environment variable PLAYERPREFS, else
    /// playerprefs.json in the working folder. The file is read back on first use, so values last between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private static Store s_Store;

        private static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json"; }
        }

        private static Store Values
        {
            get
            {
                if (s_Store == null)
                {
                    s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_Options) : new Store();
                }
                return s_Store;
            }
        }

        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        public static int GetInt(string key, int defaultValue = 0) { return Values.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.Strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Values.Ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key);
            Values.Floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Values.Strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Values.Ints.ContainsKey(key) || Values.Floats.ContainsKey(key) || Values.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Ints.Remove(key);
            Values.Floats.Remove(key);
            Values.Strings.Remove(key);
        }

        public static void DeleteAll()
        {
            s_Store = new Store();
        }

        /// <summary>
        /// Values reach the file only when Save runs, whereas the engine's PlayerPrefs also writes
        /// them out when the application quits, which this stub does not do.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, s_Options));
        }
    }

    /// <summary>Public fields to JSON and back, as the engine's JsonUtility (enums as numbers).</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

        /// <summary>
        /// The engine's JsonUtility writes public fields and fields marked SerializeField. This
        /// stub writes public fields and public properties that have a setter, and leaves out
        /// private fields even when they are marked SerializeField.
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
        }

        public static T FromJson<T>(string json)
        {
            T obj = (T)Activator.CreateInstance(typeof(T), true);
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                ViewLoader.Fill(obj, doc.RootElement, null);
            }
            return obj;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class WaitWhile
    {
        internal readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }
    }
}
