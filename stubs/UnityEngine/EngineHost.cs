// Stands in for the Unity engine's player loop: the host API (scenes, frames, restart) and the engine core.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Used only by the start and the tests.
    public static class EngineHost
    {
        // Exceptions thrown by game scripts in messages and coroutines (also logged), and engine errors.
        public static List<Exception> Errors = new List<Exception>();

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        internal static bool HasScene(string name) => scenes.ContainsKey(name);

        public static void LoadScene(string name) { SceneManager.LoadScene(name); Step(1); }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(scenes); }

        public static void Run(float seconds) => Step((int)Math.Round(seconds / Time.fixedDeltaTime));

        // A program restart: every object destroyed at once (OnDisable/OnDestroy, as on quitting), coroutines
        // dropped, Time back to 0, input cleared, PlayerPrefs read again from its file, the outside parts reset
        // (the Facebook service keeps its side). Scene registrations and Errors stay.
        public static void Reset()
        {
            for (int i = 0; i < 10 && Engine.objects.Count > 0; i++)
                foreach (GameObject g in Engine.objects.ToArray()) if (g.transform.parentT is null) Engine.DestroyNow(g);
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.toDestroy.Clear();
            Engine.pendingScene = null;
            Engine.frame = 0;
            Engine.fixedTime = 0;
            Time.now = 0;
            Time.deltaTime = Time.fixedDeltaTime;
            Time.timeScale = 1f;
            Input.Clear();
            PlayerPrefs.Unload();
            Resources.Clear();
            SceneManager.activeName = "";
            Handheld.vibrateCount = 0;
            StubParts.Reset();
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>(); // live, in creation order
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static string pendingScene;
        internal static int frame;
        internal static double fixedTime;

        internal static void Register(GameObject g) { g.live = true; objects.Add(g); }

        internal static void Fail(Exception e)
        {
            EngineHost.Errors.Add(e);
            Debug.LogError(e);
        }

        // ---- messages: the method of that name declared by the most derived class (public or private), and only it.

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo Method(Type type, string name, object arg)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                found = new MethodInfo[0];
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                    if (found.Length > 0) break;
                }
                methods[(type, name)] = found;
            }
            if (found.Length == 0) return null;
            return found.FirstOrDefault(m => m.GetParameters().Length == (arg is null ? 0 : 1)) ?? found[0];
        }

        // Calls the message on one component; false when it has none. A thrown exception is logged, not passed on.
        internal static bool Send(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name, arg);
            if (m is null) return false;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
            catch (ArgumentException e) { Fail(e); }
            return true;
        }

        internal static bool SendAll(GameObject g, string name, object arg)
        {
            bool received = false;
            foreach (Component c in g.components.ToArray()) if (!c.destroyed) received |= Send(c, name, arg);
            return received;
        }

        // ---- activation

        static bool IsEnabled(Component c) => c is not Behaviour b || b.enabled;

        // Awake once the object is active in the hierarchy, then OnEnable when enabled.
        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (!c.enableSent && IsEnabled(c) && !c.destroyed && c.gameObject.activeInHierarchy) { c.enableSent = true; Send(c, "OnEnable"); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.gameObject is null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
        }

        // After activeSelf or the parent changed: was = activeInHierarchy before.
        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (!was && now) Activate(g);
            else if (was && !now) Deactivate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) Wake(c);
            foreach (Transform t in g.transform.children.ToArray()) if (t.gameObject.active) Activate(t.gameObject);
        }

        // Coroutines stop, OnDisable for the enabled ones; the same down the children that were active.
        static void Deactivate(GameObject g)
        {
            foreach (Coroutine co in coroutines.ToArray()) if (ReferenceEquals(co.owner.gameObject, g)) Finish(co);
            foreach (Component c in g.components.ToArray())
                if (c.enableSent) { c.enableSent = false; Send(c, "OnDisable"); }
            foreach (Transform t in g.transform.children.ToArray()) if (t.gameObject.active) Deactivate(t.gameObject);
        }

        // ---- destruction

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component c)
            {
                // Destroying a Transform does nothing here and logs nothing; Unity refuses it as
                // well, but logs an error.
                if (c is Transform) return;
                foreach (Coroutine co in coroutines.ToArray()) if (ReferenceEquals(co.owner, c)) Finish(co);
                if (c.enableSent) { c.enableSent = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            var g = (GameObject)obj;
            if (g.activeInHierarchy) Deactivate(g);
            foreach (GameObject x in g.Subtree())
                foreach (Component k in x.components.ToArray()) if (k.awoken && !k.destroyed) Send(k, "OnDestroy");
            g.transform.parentT?.children.Remove(g.transform);
            g.transform.parentT = null;
            foreach (GameObject x in g.Subtree())
            {
                foreach (Coroutine co in coroutines.ToArray()) if (ReferenceEquals(co.owner.gameObject, x)) Finish(co);
                x.destroyed = true;
                x.live = false;
                objects.Remove(x);
                foreach (Component k in x.components) k.destroyed = true;
            }
        }

        // ---- coroutines

        internal static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        // Runs the routine up to its next yield.
        internal static void Advance(Coroutine co)
        {
            co.frame = frame;
            try
            {
                if (!co.routine.MoveNext()) { Finish(co); return; }
            }
            catch (Exception e) { Finish(co); Fail(e); return; }
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.resumeAt = Time.now + w.seconds;
        }

        // null (or anything else) = the next frame; WaitForSeconds on game time; WWW and the like until done.
        static bool Ready(Coroutine co)
        {
            if (co.done || co.frame >= frame || co.wait is WaitForEndOfFrame) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.now >= co.resumeAt - 1e-6;
                case IStubYield y: return y.Done;
                default: return true;
            }
        }

        // ---- the frame

        static List<Component> Snapshot()
        {
            var all = new List<Component>();
            foreach (GameObject g in objects) all.AddRange(g.components);
            return all;
        }

        static bool Runs(Component c) => c.started && !c.destroyed && c.gameObject.activeInHierarchy && IsEnabled(c);

        static void Phase(string message) { foreach (Component c in Snapshot()) if (Runs(c)) Send(c, message); }

        internal static void Frame(Dictionary<string, Action> scenes)
        {
            frame++;
            // Every frame lasts exactly fixedDeltaTime scaled by timeScale, so at scale 1 each
            // frame runs one FixedUpdate; in Unity, deltaTime is the measured frame time and the
            // number of FixedUpdates per frame varies.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Input.BeginFrame();

            foreach (Component c in Snapshot())
                if (!c.started && c.awoken && !c.destroyed && c.gameObject.activeInHierarchy && IsEnabled(c)) { c.started = true; Send(c, "Start"); }

            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                Phase("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }

            Phase("Update");
            foreach (Coroutine co in coroutines.ToArray()) if (Ready(co)) Advance(co);
            Phase("LateUpdate");
            foreach (Coroutine co in coroutines.ToArray()) if (!co.done && co.wait is WaitForEndOfFrame) Advance(co);

            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject g in objects.ToArray()) if (g.transform.parentT is null && !g.keep && !g.destroyed) DestroyNow(g);
                SceneManager.activeName = name;
                scenes[name]();
            }
            Input.EndFrame();
        }
    }
}
