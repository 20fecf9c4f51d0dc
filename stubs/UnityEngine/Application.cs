// Stand-in for UnityEngine's Application, PlayerPrefs (a JSON file in persistentDataPath), Debug and
// its logger (to Console.Error with a level prefix) and Screen (a portrait phone the host can resize).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
        public static string dataPath { get; internal set; } = "";
        public static string persistentDataPath { get; internal set; } = "";
        public static string temporaryCachePath { get; internal set; } = "";
        /// <summary>
        /// The platform is fixed at Android here, while Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Fixed at false here; Unity returns true when the player runs inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// The device's language; the host may set it.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability
        {
            get { return Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
        /// <summary>
        /// Only records the URL for the host; Unity hands it to the device to open.
        /// </summary>
        public static void OpenURL(string url) { Engine.Record("url", url); }
    }

    /// Kept as one flat JSON object of integers in persistentDataPath/PlayerPrefs.json, read on first
    /// use and written by Save.
    public static class PlayerPrefs
    {
        static JObject prefs;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static JObject Prefs
        {
            get
            {
                if (prefs == null) prefs = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
                return prefs;
            }
        }
        internal static void Reset() { prefs = null; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? v.ToObject<int>() : defaultValue;
        }
        public static void Save()
        {
            if (prefs == null || Application.persistentDataPath == "") return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, prefs.ToString(Formatting.Indented));
        }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public interface ILogger
    {
        LogType filterLogType { get; set; }
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public LogType filterLogType { get; set; } = LogType.Log;
        public void Log(LogType logType, object message)
        {
            if (logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType) Console.Error.WriteLine("[" + logType + "] " + message);
        }
    }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        public static void Log(object message) { unityLogger.Log(LogType.Log, message); }
        public static void LogWarning(object message) { unityLogger.Log(LogType.Warning, message); }
        public static void LogError(object message) { unityLogger.Log(LogType.Error, message); }
        public static void LogException(Exception exception) { unityLogger.Log(LogType.Exception, exception); }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }
}
