// Stands in for the Unity engine's Transform and RectTransform: local position, rotation and scale composed through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        // A point of this transform's space in world space, and back.
        Vector3 ToWorld(Vector3 p)
        {
            Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT is null ? q : parentT.ToWorld(q);
        }
        Vector3 FromWorld(Vector3 w)
        {
            Vector3 q = parentT is null ? w : parentT.FromWorld(w);
            return Div(Quaternion.Inverse(localRotation) * (q - localPosition), localScale);
        }
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        Vector3 LossyScale => parentT is null ? localScale : Vector3.Scale(parentT.LossyScale, localScale);

        public Vector3 position
        {
            get => parentT is null ? localPosition : parentT.ToWorld(localPosition);
            set => localPosition = parentT is null ? value : parentT.FromWorld(value);
        }

        public Quaternion rotation
        {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        // In its own space, as the engine's Rotate(eulers) does.
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Transform parent { get => parentT; set => SetParent(value); }

        public void SetParent(Transform parent) => SetParent(parent, true);

        // Keeps the world position, rotation and scale unless worldPositionStays is false; activation follows the new parent.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 p = position, s = LossyScale;
            Quaternion r = rotation;
            bool was = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                localScale = parent is null ? s : Div(s, parent.LossyScale);
            }
            Engine.ActiveChanged(gameObject, was);
        }

        public int childCount => children.Count;

        // A child by name, or a path of names joined by "/"; inactive children are found too.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t is null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform() { }
    }
}
