// Stand-in for the Unity player loop, driven by the console host: UnityEngine.Engine (start, frames,
// pause, quit, records, keys, network), plus Time and Input which read its frame clock and keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
        static readonly List<Behaviour> deferred = new List<Behaviour>();
        static readonly List<string> records = new List<string>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int deferDepth;
        internal static bool endOfFrame;

        /// Seconds of game time that one RunFrame advances (before Time.timeScale).
        public static float FrameTime = 1f / 30f;
        /// Whether the device is online; Application.internetReachability follows it.
        public static bool Online = true;
        /// True once Quit has run.
        public static bool HasQuit { get; private set; }

        public static void Start(string dataPath, string persistentDataPath)
        {
            foreach (var b in behaviours) b.destroyed = true;
            foreach (var go in objects) go.destroyed = true;
            objects.Clear(); behaviours.Clear(); pendingDestroy.Clear(); pendingOps.Clear(); deferred.Clear();
            records.Clear(); pressed.Clear(); keysDown.Clear();
            deferDepth = 0; HasQuit = false;
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Application.temporaryCachePath = System.IO.Path.Combine(persistentDataPath, "Cache");
            System.IO.Directory.CreateDirectory(Application.temporaryCachePath);
            Application.isPlaying = true;
            Time.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
        }

        public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }

        public static void Record(string kind, string text) { records.Add(kind + ": " + text); }
        public static List<string> TakeRecords()
        {
            var list = new List<string>(records);
            records.Clear();
            return list;
        }

        public static void PressKey(KeyCode key) { pressed.Add(key); }

        /// One frame of the player loop: scene loads and finished operations, time, Start, Update,
        /// coroutines, LateUpdate, end-of-frame coroutines, then delayed destroys.
        public static void RunFrame()
        {
            SceneManager.ProcessLoads();
            var ops = pendingOps.ToArray();
            pendingOps.Clear();
            foreach (var op in ops) op.Complete();
            // Every frame advances by the fixed FrameTime (times Time.timeScale), whereas Unity
            // measures the real time the last frame took.
            Time.Advance(FrameTime);
            keysDown.Clear();
            keysDown.UnionWith(pressed);
            pressed.Clear();
            for (int guard = 0; guard < 10; guard++)
            {
                var toStart = behaviours.Where(b => b.isOn && !b.started).ToArray();
                if (toStart.Length == 0) break;
                foreach (var b in toStart) if (b.isOn && !b.started) { b.started = true; Send(b, "Start"); }
            }
            // No FixedUpdate is sent in this loop, so Time.fixedDeltaTime has no effect, unlike
            // Unity, which calls FixedUpdate at that interval.
            Each(b => Send(b, "Update"));
            foreach (var m in behaviours.OfType<MonoBehaviour>().ToArray())
                foreach (var c in m.routines.ToArray()) if (!c.AtEndOfFrame && c.Ready) c.Step();
            Each(b => Send(b, "LateUpdate"));
            endOfFrame = true;
            foreach (var m in behaviours.OfType<MonoBehaviour>().ToArray())
                foreach (var c in m.routines.ToArray()) if (c.AtEndOfFrame && c.Ready) c.Step();
            endOfFrame = false;
            foreach (var p in pendingDestroy.ToArray())
                if (p.Value <= Time.time) { pendingDestroy.Remove(p); if (p.Key) p.Key.DestroyNow(); }
        }

        static void Each(Action<Behaviour> a) { foreach (var b in behaviours.ToArray()) if (b.isOn && b.started) a(b); }

        public static void Pause(bool paused)
        {
            foreach (var b in behaviours.ToArray()) if (b.awoken && b) Send(b, "OnApplicationPause", paused, true);
            if (paused) PlayerPrefs.Save();
        }

        public static void Quit()
        {
            if (HasQuit) return;
            foreach (var b in behaviours.ToArray()) if (b.awoken && b) Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            foreach (var go in objects.ToArray()) if (go && go.transform.parent == null) go.DestroyNow();
            Application.isPlaying = false;
            HasQuit = true;
        }

        // Objects made while a scene is built or a hierarchy cloned wake up together when it is done.
        internal static void BeginDefer() { deferDepth++; }
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (var b in list) Refresh(b);
        }
        internal static void Added(Behaviour b)
        {
            behaviours.Add(b);
            if (deferDepth > 0) deferred.Add(b); else Refresh(b);
        }

        /// Brings a behaviour's Awake/OnEnable/OnDisable state in line with its activity.
        internal static void Refresh(Behaviour b)
        {
            if (b.destroyed || deferred.Contains(b)) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.destroyed) return;
            }
            bool on = active && b.enabled;
            if (on && !b.isOn) { b.isOn = true; Send(b, "OnEnable"); }
            else if (!on && b.isOn)
            {
                b.isOn = false;
                if (!active) b.StopRoutines();
                Send(b, "OnDisable");
            }
        }
        internal static void Refresh(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is Behaviour b) Refresh(b);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            return methods[key] = found;
        }

        /// Calls a message method found by name (any visibility, inherited); an IEnumerator result runs
        /// as a coroutine; an exception is logged, not thrown. Returns whether a receiver existed.
        internal static bool Send(Object target, string name, object arg = null, bool withArg = false)
        {
            var m = withArg ? Method(target.GetType(), name, 1) : null;
            object[] args = null;
            if (m != null) args = new[] { arg };
            else m = Method(target.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                // Any message method that returns an IEnumerator is started as a coroutine here,
                // whereas Unity allows only Start and some event messages to be coroutines.
                if (m.Invoke(target, args) is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Follows the simulated unscaled frame clock rather than the wall clock that Unity reads,
        /// so it does not move between frames.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
            timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0;
        }
        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }
    }

    public static class Input
    {
        /// <summary>
        /// Sees only keys the host passed to Engine.PressKey; each reads as down for the single
        /// frame after it was pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public enum KeyCode
    {
        Escape = 27
    }
}
