// Stand-in for UnityEngine.SceneManagement: scenes whose objects come from builders the host
// registers; loads (Single or Additive, sync or async) take effect at the next frame boundary.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        internal SceneManager.Loaded Info { get { int h = handle; return SceneManager.loaded.FirstOrDefault(s => s.handle == h); } }
        public string name { get { return handle == SceneManager.DontDestroyHandle ? "DontDestroyOnLoad" : Info?.name; } }
    }

    public static class SceneManager
    {
        internal class Loaded { public int handle; public string name; }
        class Request { public int index; public LoadSceneMode mode; public AsyncOperation op; }

        internal const int DontDestroyHandle = -1;
        static readonly List<KeyValuePair<string, Action>> registered = new List<KeyValuePair<string, Action>>();
        internal static readonly List<Loaded> loaded = new List<Loaded>();
        static readonly List<Request> requests = new List<Request>();
        static int lastHandle, activeHandle, buildingHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// Host side: the builder creates the scene's objects.
        public static void RegisterScene(string name, Action build)
        {
            registered.RemoveAll(r => r.Key == name);
            registered.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static void Reset()
        {
            registered.Clear(); loaded.Clear(); requests.Clear();
            lastHandle = buildingHandle = 0;
            activeHandle = NewScene("").handle;
            sceneLoaded = null; activeSceneChanged = null;
        }
        static Loaded NewScene(string name)
        {
            var s = new Loaded { handle = ++lastHandle, name = name };
            loaded.Add(s);
            return s;
        }

        internal static int CurrentHandle { get { return buildingHandle != 0 ? buildingHandle : activeHandle; } }

        public static Scene GetActiveScene() { return new Scene(activeHandle); }

        static int IndexOf(string name)
        {
            int i = registered.FindIndex(r => r.Key == name || r.Key.EndsWith("/" + name));
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return i;
        }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(IndexOf(sceneName), mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneBuildIndex, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(IndexOf(sceneName), mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // An out-of-range build index returns null here without logging anything, unlike
            // Unity, which logs an error for an invalid build index; a name that is not registered
            // still logs, in IndexOf.
            if (sceneBuildIndex < 0 || sceneBuildIndex >= registered.Count) return null;
            var r = new Request { index = sceneBuildIndex, mode = mode, op = new AsyncOperation() };
            requests.Add(r);
            return r.op;
        }

        /// Runs at the frame boundary: the loads queued before it whose operations may activate, in order
        /// (a load asked for while a scene builds or wakes waits for the next boundary).
        internal static void ProcessLoads()
        {
            for (int n = requests.Count; n > 0; n--)
            {
                var r = requests[0];
                if (!r.op.allowSceneActivation) return;
                requests.RemoveAt(0);
                Load(r.index, r.mode);
                r.op.Complete();
            }
        }

        static void Load(int index, LoadSceneMode mode)
        {
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Engine.objects.ToArray())
                    if (go && go.transform.parent == null && go.sceneHandle != DontDestroyHandle) go.DestroyNow();
                loaded.Clear();
            }
            var scene = NewScene(registered[index].Key);
            if (mode == LoadSceneMode.Single) activeHandle = scene.handle;
            int outer = buildingHandle;
            buildingHandle = scene.handle;
            Engine.BeginDefer();
            try { registered[index].Value(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { buildingHandle = outer; Engine.EndDefer(); }
            var s2 = new Scene(scene.handle);
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, s2);
            sceneLoaded?.Invoke(s2, mode);
        }
    }
}
