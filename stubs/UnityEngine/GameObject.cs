// Stand-in for UnityEngine's GameObject, Component and Behaviour: the object tree, activity,
// components (AddComponent with Unity's Awake/OnEnable order, GetComponent* searches) and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool isAsset;
        internal int sceneHandle;
        /// <summary>
        /// Any string can be assigned to this tag field; in Unity, tag is a property, and assigning
        /// a tag that is not defined in the project throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = SceneManager.CurrentHandle;
            Engine.objects.Add(this);
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        internal GameObject Root { get { var t = transform; while (t.parent != null) t = t.parent; return t.gameObject; } }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get { var p = transform.parent; return activeSelf_ && (p == null ? !isAsset : p.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            activeSelf_ = value;
            Engine.Refresh(this);
        }

        internal Component Attach(Component c)
        {
            c.gameObject_ = this;
            if (c is Transform && components.Count > 0) components[0] = c; else components.Add(c);
            if (c is Behaviour b) Engine.Added(b);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                var rt = new RectTransform();
                rt.TakeOver(transform);
                return Attach(rt);
            }
            var c = (Component)Serializer.Create(type);
            Serializer.FillDefaults(c);
            return Attach(c);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && c).ToArray(); }

        IEnumerable<GameObject> Down(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (var g in child.gameObject.Down(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> Up(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return Down(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Down(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type, bool includeInactive = false) { return Up(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) { return Up(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }

        public void SendMessage(string methodName)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is Behaviour && c) received |= Engine.Send(c, methodName, null, true);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }


        internal override void DestroyNow()
        {
            if (destroyed) return;
            bool wasActive = activeInHierarchy;
            activeSelf_ = false;
            if (wasActive) Engine.Refresh(this);
            DestroyTree();
            transform.SetParent(null, false);
        }
        void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            foreach (var c in components.ToArray()) c.Remove();
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObject_;
        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_.transform; } }
        public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }
        public bool CompareTag(string t) { return gameObject_.tag == t; }

        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return gameObject_.GetComponentInParent<T>(includeInactive); }
        public void SendMessage(string methodName) { gameObject_.SendMessage(methodName); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
            if (this is Behaviour b && b.isOn) { b.isOn = false; b.StopRoutines(); Engine.Send(b, "OnDisable"); }
            Remove();
        }
        internal void Remove()
        {
            if (destroyed) return;
            destroyed = true;
            if (this is Behaviour b)
            {
                b.StopRoutines();
                if (b.awoken) Engine.Send(this, "OnDestroy");
                Engine.behaviours.Remove(b);
            }
            if (!(this is Transform)) gameObject_.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true, awoken, started, isOn;
        public bool enabled
        {
            get { return enabled_; }
            set { if (enabled_ == value) return; enabled_ = value; Engine.Refresh(this); }
        }
        public bool isActiveAndEnabled { get { return isOn; } }
        internal virtual void StopRoutines() { }
    }
}
