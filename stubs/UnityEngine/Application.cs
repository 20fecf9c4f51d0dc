// Stand-in for UnityEngine's Application, PlayerPrefs (a JSON file in persistentDataPath), Debug and
// its logger (to Console.Error with a level prefix) and Screen (a portrait phone the host can resize).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
        public static string dataPath { get; internal set; } = "";
        public static string persistentDataPath { get; internal set; } = "";
        public static string temporaryCachePath { get; internal set; } = "";
        public static string streamingAssetsPath { get { return "jar:file://" + dataPath + "!/assets"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        /// The device's language; the host may set it.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability
        {
            get { return Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.wordgame";
        public static string productName { get; set; } = "WordGame";
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) { Engine.Record("url", url); }
        public static void Quit() { Engine.quitRequested = true; }
    }

    /// Kept as one flat JSON object (ints as integers, floats as reals, strings as strings) in
    /// persistentDataPath/PlayerPrefs.json, read on first use and written by Save.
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

        static T Get<T>(string key, JTokenType type, T defaultValue)
        {
            return Prefs.TryGetValue(key, out var v) && v.Type == type ? v.ToObject<T>() : defaultValue;
        }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, JTokenType.Integer, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, JTokenType.Float, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, JTokenType.String, defaultValue); }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = new JValue((double)value); }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void DeleteAll() { Prefs.RemoveAll(); }
        public static void Save()
        {
            if (prefs == null || Application.persistentDataPath == "") return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, prefs.ToString(Formatting.Indented));
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public bool IsLogTypeAllowed(LogType logType)
        {
            return logEnabled && (logType == LogType.Exception || filterLogType == LogType.Exception || logType <= filterLogType);
        }
        public void Log(LogType logType, object message)
        {
            if (Debug.Enabled && IsLogTypeAllowed(logType)) Console.Error.WriteLine("[" + logType + "] " + message);
        }
    }

    public static class Debug
    {
        /// Host side: false silences every log line.
        public static bool Enabled = true;
        public static ILogger unityLogger { get; } = new Logger();
        public static void Log(object message) { unityLogger.Log(LogType.Log, message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { unityLogger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { unityLogger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { unityLogger.Log(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void Assert(bool condition) { if (!condition) unityLogger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        /// Follows the screen's shape; setting the other shape turns the screen.
        public static ScreenOrientation orientation
        {
            get { return width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; }
            set
            {
                bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
                if (value != ScreenOrientation.AutoRotation && landscape != width > height) { int w = width; width = height; height = w; }
            }
        }
    }
}
