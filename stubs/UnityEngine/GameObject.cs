// Stands in for the Unity engine's GameObject: components, activation, lookups and messages.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live, keep, active = true;
        internal JObject prefab; // set on a prefab asset (not in the scene)

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { Engine.Register(this); }
        // As in the engine, listing RectTransform makes the object's transform a RectTransform.
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            Engine.Register(this);
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        // Out of the scene until registered (prefab building).
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => live && active && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        // AddComponent runs Awake (and OnEnable) at once when the object is active.
        public T AddComponent<T>() => (T)(object)AddComponent(typeof(T));
        internal Component AddComponent(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || typeof(Transform).IsAssignableFrom(type))
                throw new ArgumentException("AddComponent: not a component type " + type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Wake(c);
            return c;
        }

        internal Component Get(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c)) return c; return null; }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }

        // Itself, then its children depth first; children that are not active (activeSelf) are skipped with their subtrees.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> found)
        {
            foreach (Component c in g.components) if (c is T t) found.Add(t);
            foreach (Transform child in g.transform.children)
                if (includeInactive || child.gameObject.active) Collect(child.gameObject, includeInactive, found);
        }

        // Starts at itself and walks up the parents.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.parentT)
                foreach (Component c in t.gameObject.components) if (c is T x) return x;
            return default;
        }

        // The first live object active in the hierarchy with that name.
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.objects) if (g.activeInHierarchy && g.name == name) return g;
            return null;
        }

        // Calls the method on every component of this object (enabled or not); inactive objects get no messages.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = activeInHierarchy && Engine.SendAll(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Engine.Fail(new InvalidOperationException("SendMessage " + methodName + " has no receiver!"));
        }

        // The same on this object and every descendant active in the hierarchy.
        public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (GameObject g in Subtree())
                if (g.activeInHierarchy) received |= Engine.SendAll(g, methodName, null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Engine.Fail(new InvalidOperationException("BroadcastMessage " + methodName + " has no receiver!"));
        }

        // This object and all its descendants, parents first.
        internal List<GameObject> Subtree()
        {
            var all = new List<GameObject> { this };
            for (int i = 0; i < all.Count; i++) foreach (Transform t in all[i].transform.children) all.Add(t.gameObject);
            return all;
        }
    }
}
