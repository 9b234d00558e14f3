// Stands in for the Unity engine's physics: overlap and ray queries on box bounds, and contacts
// (OnCollisionEnter) when two colliders begin to overlap; there is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }   // the other object
        public Collider collider { get; internal set; }       // the other collider
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() { ignored.Clear(); touching.Clear(); }

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;
        static Collider[] LiveColliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();

        /// <summary>
        /// Unlike Unity, there is no third ignore argument, so a pair once ignored can't be
        /// restored here; in Unity, IgnoreCollision(a, b, false) does that.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1));
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Unity tests each collider's real shape; this tests only its axis-aligned bounds, and
            // it takes no layer mask.
            return LiveColliders().Where(c =>
            {
                Bounds b = c.bounds;
                Vector3 p = new Vector3(Math.Clamp(position.x, b.min.x, b.max.x), Math.Clamp(position.y, b.min.y, b.max.y), Math.Clamp(position.z, b.min.z, b.max.z));
                return (p - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            // Hits are found on bounds, not on shapes as in Unity, and there is no overload with a
            // maximum distance or a layer mask.
            foreach (Collider c in LiveColliders())
            {
                Bounds b = c.bounds;
                float enter = 0, exit = float.PositiveInfinity;
                bool inside = true, miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Get(ray.origin, i), d = Get(ray.direction, i), lo = Get(b.min, i), hi = Get(b.max, i);
                    if (o < lo || o > hi) inside = false;
                    if (Math.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (miss || inside || enter > exit || enter >= best) continue;
                best = enter;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, collider = c };
            }
            return hitInfo.collider != null;
        }

        // After each fixed step: every pair that has just begun to overlap (with a Rigidbody on at
        // least one side, not on the same Rigidbody, not ignored) gets OnCollisionEnter on both sides.
        public static void Simulate(float step)
        {
            // Unlike Unity, a Rigidbody on one side is enough whether kinematic or not, and
            // isTrigger is never read, so a trigger gets OnCollisionEnter where Unity sends
            // OnTriggerEnter; no Stay or Exit message is ever sent.
            ignored.RemoveWhere(p => p.Item1 == null || p.Item2 == null);
            Collider[] all = LiveColliders();
            var bodies = all.Select(c => c.GetComponentInParent<Rigidbody>()).ToArray();
            var bounds = all.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var begun = new List<(int, int)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j]) continue;
                    if (ignored.Contains((all[i], all[j])) || !Overlap(bounds[i], bounds[j])) continue;
                    now.Add((all[i], all[j]));
                    if (!touching.Contains((all[i], all[j])) && !touching.Contains((all[j], all[i]))) begun.Add((i, j));
                }
            touching = now;
            foreach (var (i, j) in begun)
            {
                // A message of an earlier pair may have switched either side off or ignored the pair.
                if (!Live(all[i]) || !Live(all[j]) || ignored.Contains((all[i], all[j]))) continue;
                Bounds a = bounds[i], b = bounds[j];
                Vector3 point = (Max(a.min, b.min) + Min(a.max, b.max)) / 2f;
                Vector3 normal = Normal(a, b);
                Send(all[i], bodies[i], all[j], point, normal);
                Send(all[j], bodies[j], all[i], point, Vector3.zero - normal);
            }
        }

        static void Send(Collider self, Rigidbody body, Collider other, Vector3 point, Vector3 normal)
        {
            var collision = new Collision { gameObject = other.gameObject, collider = other, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
            GameObject own = self.gameObject;
            own.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != own)
                body.gameObject.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        // Along the axis on which a is pushed out of b the least, pointing from b toward a.
        static Vector3 Normal(Bounds a, Bounds b)
        {
            int axis = 0; float depth = float.PositiveInfinity, sign = 1;
            for (int i = 0; i < 3; i++)
            {
                float up = Get(b.max, i) - Get(a.min, i), down = Get(a.max, i) - Get(b.min, i);
                if (up < depth) { depth = up; axis = i; sign = 1; }
                if (down < depth) { depth = down; axis = i; sign = -1; }
            }
            return new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
        }

        static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
    }
}
