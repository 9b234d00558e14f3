// Stands in for the Unity engine's Object: names, Instantiate of prefab assets, Destroy at the end of the frame, lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;

        // A destroyed object compares equal to null and is false as a bool, as in the engine.
        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) =>
            a is null || b is null ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        // Only prefab assets (from Resources.Load) can be instantiated: a new live tree is built from the file.
        public static Object Instantiate(Object original)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject g && g.prefab != null) return Prefab.Instantiate(g);
            throw new NotSupportedException("the engine stand-in instantiates prefab assets only: " + original.name);
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject g && g.live || obj is Component c && c.gameObject is not null && c.gameObject.live)
                if (!Engine.toDestroy.Contains(obj)) Engine.toDestroy.Add(obj);
        }

        // Marks the object (a root, as in the engine) to survive scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is not null) g.keep = true;
        }

        // Live objects active in the hierarchy (components on them, enabled or not), in creation order.
        public static T[] FindObjectsOfType<T>()
        {
            var found = new List<T>();
            foreach (GameObject g in Engine.objects)
            {
                if (!g.activeInHierarchy) continue;
                if (g is T t) found.Add(t);
                foreach (Component c in g.components) if (c is T x) found.Add(x);
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>()
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : default;
        }
    }
}
