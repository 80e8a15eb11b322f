// Stand-in for UnityEngine's 2D physics components: nothing is simulated. Colliders answer OverlapPoint from
// their shape carried through the transform (offset, size/radius, rotation, scale).
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
        }

        public bool OverlapPoint(Vector2 point)
        {
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
            return Contains(point);
        }

        internal virtual bool Contains(Vector2 point)
        {
            return false;
        }

        // The point in this object's local plane (z of the object, so depth does not matter).
        internal Vector3 ToLocal(Vector2 point)
        {
            return transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Contains(Vector2 point)
        {
            Vector3 p = ToLocal(point);
            return Math.Abs(p.x - offset.x) <= size.x * 0.5f + 1e-5f && Math.Abs(p.y - offset.y) <= size.y * 0.5f + 1e-5f;
        }

        public override Bounds bounds
        {
            get
            {
                Vector2 h = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(offset - h), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(offset + h));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(h.x, -h.y)));
                b.Encapsulate(transform.TransformPoint(offset + new Vector2(-h.x, h.y)));
                return b;
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal override bool Contains(Vector2 point)
        {
            Vector2 c = transform.TransformPoint(offset);
            float r = WorldRadius;
            return (point - c).sqrMagnitude <= r * r + 1e-6f;
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                Vector3 c = transform.TransformPoint(offset);
                return new Bounds(c, new Vector3(r * 2f, r * 2f, 0f));
            }
        }
    }

    // Only named as a type (Base.rig); no body is simulated.
    public sealed class Rigidbody2D : Component
    {
    }

    public struct LayerMask
    {
        private static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        private static readonly System.Collections.Generic.List<string> userLayers = new System.Collections.Generic.List<string>();

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        // Built-in layers keep Unity's numbers; other names get stable numbers from 8 up, in order of first use.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = Array.IndexOf(builtin, layerName);
            if (i >= 0) return i;
            // An unknown name is given the next free number here, up to 24 of them (layers 8 to
            // 31); Unity returns -1 for any name not set up in the project's layer settings.
            i = userLayers.IndexOf(layerName);
            if (i < 0)
            {
                if (userLayers.Count >= 24) return -1;
                userLayers.Add(layerName);
                i = userLayers.Count - 1;
            }
            return 8 + i;
        }
    }
}
