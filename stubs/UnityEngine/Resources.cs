// Stand-in for UnityEngine.Resources, TextAsset and WWW: assets read from the game's data folder
// (Application.dataPath + "/Resources/"), prefabs and assets the host registers, blank placeholders
// for art and sound referenced by name, and local file reads through WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<Object, string> paths = new Dictionary<Object, string>();
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        static readonly string[] extensions = { ".json", ".csv", ".txt", ".bytes" };

        internal static void Reset() { assets.Clear(); paths.Clear(); placeholders.Clear(); }

        /// Host side: Load(path) returns this prefab; it is kept outside the scenes and never wakes. Register
        /// the root as soon as it is made, before adding components or parenting children that have
        /// some: a component added to an object in a scene wakes at once (Awake, OnEnable).
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.isAsset = true;
            Engine.objects.Remove(prefab);
            RegisterAsset(path, prefab);
        }
        /// Host side: an asset (e.g. a clip or sprite) that Load and references by name resolve to.
        public static void RegisterAsset(string path, Object asset)
        {
            assets[path] = asset;
            paths[asset] = path;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (!assets.TryGetValue(path, out var asset))
            {
                string file = Path.Combine(Application.dataPath, "Resources", path);
                string ext = extensions.FirstOrDefault(x => File.Exists(file + x));
                if (ext == null) return null;
                asset = ext == ".json" ? LoadScriptable(File.ReadAllText(file + ext), type) : new TextAsset(File.ReadAllBytes(file + ext));
                if (asset == null) return null;
                asset.name = Path.GetFileName(path);
                RegisterAsset(path, asset);
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static Object LoadScriptable(string json, Type type)
        {
            if (type == typeof(TextAsset)) return new TextAsset(Encoding.UTF8.GetBytes(json));
            Type t = typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) ? type
                : Serializer.FindType((string)JObject.Parse(json)["m_Script"] ?? "", typeof(ScriptableObject));
            if (t == null) return null;
            var so = (ScriptableObject)Serializer.Create(t);
            JsonUtility.FromJsonOverwrite(json, so);
            so.Wake();
            return so;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            request.finish = () => request.asset_ = Load(path, type);
            Engine.pendingOps.Add(request);
            return request;
        }

        /// How a reference is written in JSON: a prefab's or asset's registered path, else its name.
        internal static string NameOf(Object o)
        {
            if (!o) return "";
            if (o is Component c) o = c.gameObject;
            return paths.TryGetValue(o, out var p) ? p : o.name;
        }

        /// A reference read from JSON: the registered or loadable asset, else a blank placeholder of that name.
        internal static Object Resolve(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var found = Load(name, type) ?? assets.Values.FirstOrDefault(a => a.name == name && type.IsInstanceOfType(a));
            if (found != null || typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return found;
            string key = type.FullName + "/" + name;
            if (!placeholders.TryGetValue(key, out found))
            {
                found = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Serializer.Create(type);
                found.name = name;
                placeholders[key] = found;
            }
            return found;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    /// Reads local addresses at once: "file://PATH", and "jar:file://A!/B" as the file B inside the folder A.
    public class WWW : IDisposable
    {
        public byte[] bytes { get; private set; } = new byte[0];
        public bool isDone { get { return true; } }
        public string error { get; private set; }

        public WWW(string url)
        {
            string path = url;
            if (path.StartsWith("jar:")) path = path.Substring(4).Replace("!/", "/");
            if (path.StartsWith("file://")) path = path.Substring(7);
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }
        public void Dispose() { }
    }
}
