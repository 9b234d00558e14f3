// Stands in for the Unity engine's prefabs: builds object trees from the JSON prefab files.
// A file is one object: {"name", "tag", "active", "position": [x, y, z], "components": {type name: {field: value}},
// "children": [objects]}. A field's value is JSON; a Vector3 or Color is an array, an enum its name, an object
// a reference (see Reference). A Button's "onClick" lists the calls a press makes, each
// {"target": reference, "method": "Component.Method"} for a method with no argument.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Prefab
    {
        // The asset: the whole tree with its components and fields, out of the scene (no messages).
        internal static GameObject LoadAsset(string file, string name, Action<GameObject> cache)
        {
            var json = JObject.Parse(File.ReadAllText(file));
            var binds = new List<(Component, JObject)>();
            GameObject root = Build(json, null, binds);
            root.name = name;
            root.prefab = json;
            cache(root); // before its fields, so a prefab may name itself
            Bind(root, binds);
            return root;
        }

        // A new live tree: every object and field set first, then Awake/OnEnable for the active ones.
        internal static GameObject Instantiate(GameObject asset)
        {
            var binds = new List<(Component, JObject)>();
            GameObject root = Build(asset.prefab, null, binds);
            root.name = asset.name + "(Clone)";
            Bind(root, binds);
            foreach (GameObject g in root.Subtree()) Engine.Register(g);
            Engine.ActiveChanged(root, false);
            return root;
        }

        static GameObject Build(JObject json, Transform parent, List<(Component, JObject)> binds)
        {
            var comps = json["components"] as JObject;
            var g = new GameObject((string)json["name"] ?? "GameObject", comps?["RectTransform"] != null);
            g.tag = (string)json["tag"] ?? "Untagged";
            g.active = (bool?)json["active"] ?? true;
            if (json["position"] is JArray p) g.transform.localPosition = (Vector3)Value(typeof(Vector3), p, null);
            if (parent is not null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
            if (comps != null)
                foreach (JProperty c in comps.Properties())
                    binds.Add((c.Name == "Transform" || c.Name == "RectTransform" ? g.transform : g.AddComponent(FindType(c.Name)), (JObject)c.Value));
            if (json["children"] is JArray children)
                foreach (JObject child in children) Build(child, g.transform, binds);
            return g;
        }

        static void Bind(GameObject root, List<(Component, JObject)> binds)
        {
            foreach ((Component c, JObject fields) in binds)
                foreach (JProperty f in fields.Properties()) Set(c, f.Name, f.Value, root);
        }

        // A field or settable property, public or not, of the type or a base type.
        static void Set(object target, string name, JToken value, GameObject root)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null) { f.SetValue(target, Value(f.FieldType, value, root)); return; }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.PropertyType == typeof(UI.Button.ButtonClickedEvent)) { Listen((UI.Button.ButtonClickedEvent)p.GetValue(target), value, root); return; }
                if (p != null && p.CanWrite) { p.SetValue(target, Value(p.PropertyType, value, root)); return; }
            }
            throw new InvalidOperationException("prefab: " + target.GetType().Name + " has no field " + name);
        }

        static void Listen(UI.Button.ButtonClickedEvent onClick, JToken calls, GameObject root)
        {
            foreach (JToken call in calls)
            {
                string[] method = ((string)call["method"]).Split('.');
                Object target = Reference(FindType(method[0]), (string)call["target"], root);
                onClick.AddListener((Events.UnityAction)Delegate.CreateDelegate(typeof(Events.UnityAction), target, method[1]));
            }
        }

        static object Value(Type type, JToken v, GameObject root)
        {
            if (v.Type == JTokenType.Null) return null;
            if (type == typeof(Vector3)) return new Vector3((float)v[0], (float)v[1], (float)v[2]);
            if (type == typeof(Color)) return new Color((float)v[0], (float)v[1], (float)v[2], v.Count() > 3 ? (float)v[3] : 1f);
            if (type.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(type, (string)v) : Enum.ToObject(type, (int)v);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JToken x in v) list.Add(Value(type.GetGenericArguments()[0], x, root));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type) && v.Type == JTokenType.String) return Reference(type, (string)v, root);
            return v.ToObject(type);
        }

        // "Prefabs/X" = that prefab's asset, else a path of names from the root ("." = the root);
        // a component-typed field gets that object's component.
        static Object Reference(Type type, string path, GameObject root)
        {
            GameObject g = path.StartsWith("Prefabs/") ? Resources.Load(path) as GameObject
                : path == "." ? root : root.transform.Find(path)?.gameObject;
            if (g is null) throw new InvalidOperationException("prefab " + root.name + ": no object " + path);
            if (!typeof(Component).IsAssignableFrom(type)) return g;
            return g.Get(type) ?? throw new InvalidOperationException("prefab " + root.name + ": no " + type.Name + " on " + path);
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // By simple or full name, among the loaded assemblies that use the engine stand-in.
        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            found = Search(name);
            if (found is null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                        try { Assembly.Load(r); } catch (Exception) { }
                found = Search(name) ?? throw new InvalidOperationException("prefab: no component type " + name);
            }
            return types[name] = found;
        }

        static Type Search(string name)
        {
            Assembly engine = typeof(Component).Assembly;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == engine || a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name))
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == name || t.FullName == name));
        }
    }
}
