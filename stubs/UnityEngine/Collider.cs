// Stands in for the Unity engine's colliders: plain axis-aligned boxes (rotation is not applied).
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;

        public Bounds(Vector3 min, Vector3 max) { this.min = min; this.max = max; }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // World bounds: transform.position + center, each scaled by the transform's localScale.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.localScale, e = Vector3.Scale(HalfSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                Vector3 c = transform.position + Vector3.Scale(Center, s);
                return new Bounds(c - e, c + e);
            }
        }

        internal abstract Vector3 Center { get; }
        internal abstract Vector3 HalfSize { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Vector3 Center => center;
        internal override Vector3 HalfSize => size / 2f;
    }

    // Taken as the box around the sphere.
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Vector3 Center => center;
        internal override Vector3 HalfSize => new Vector3(radius, radius, radius);
    }

    // Velocity is kept as set; nothing integrates it.
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }
}
