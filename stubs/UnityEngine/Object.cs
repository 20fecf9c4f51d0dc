// Stand-in for UnityEngine.Object and ScriptableObject: names, the "destroyed is null"
// comparison, Instantiate (cloning a hierarchy and pointing its inner references at the clone),
// Destroy/DestroyImmediate, DontDestroyOnLoad and FindObjectOfType(s).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            return la && lb ? ReferenceEquals(a, b) : la == lb;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Serializer.Create(original.GetType());
                Serializer.CopyFields(original, copy, o => o);
                copy.name = original.name + "(Clone)";
                (copy as ScriptableObject)?.Wake();
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            Engine.BeginDefer();
            try
            {
                GameObject clone = CloneTree(source, map);
                clone.name = source.name + "(Clone)";
                clone.transform.SetParent(parent, false);
                foreach (var pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform))
                        Serializer.CopyFields(pair.Key, pair.Value, o => o != null && map.TryGetValue(o, out var c) ? c : o);
                return (T)map[original];
            }
            finally { Engine.EndDefer(); }
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.activeSelf_ = source.activeSelf;
            go.tag = source.tag;
            map[source] = go;
            Transform st = source.transform, ct = go.transform;
            ct.CopyLocal(st);
            map[st] = ct;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Serializer.Create(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled_ = b.enabled;
                map[c] = go.Attach(copy);
            }
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CloneTree(st.GetChild(i).gameObject, map);
                child.transform.SetParent(ct, false);
            }
            return go;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && c) found.Add(c);
            }
            return found.ToArray();
        }
    }

    /// <summary>
    /// ScriptableObject adds no DestroyNow of its own, so Destroy or DestroyImmediate on one only
    /// sets the destroyed flag through Object.DestroyNow and sends no OnDisable or OnDestroy,
    /// unlike Unity, which calls both when a ScriptableObject is destroyed.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Serializer.Create(type);
            Serializer.FillDefaults(so);
            so.Wake();
            return so;
        }
        internal void Wake()
        {
            Engine.Send(this, "Awake");
            Engine.Send(this, "OnEnable");
        }
    }
}
