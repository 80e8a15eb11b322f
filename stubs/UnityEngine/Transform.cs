// Stand-in for UnityEngine.Transform: a real parent/child hierarchy with local position/rotation/scale; world
// values are derived through the parent chain (cached until something above changes). Setting `parent` keeps the
// world position, like Unity. An all-zero rotation (new Quaternion()) counts as no rotation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        private bool m_Dirty = true;
        private Vector3 m_WorldPosition;
        private Quaternion m_WorldRotation;
        private Vector3 m_WorldScale;

        public bool hasChanged { get; set; }

        // ---- cache ----

        internal void MarkDirty()
        {
            hasChanged = true;
            if (m_Dirty) return;   // a dirty node's descendants are dirty already
            m_Dirty = true;
            for (int i = 0; i < m_Children.Count; i++) m_Children[i].MarkDirty();
        }

        private void Refresh()
        {
            if (!m_Dirty) return;
            if (m_Parent == null)
            {
                m_WorldPosition = m_LocalPosition;
                m_WorldRotation = m_LocalRotation;
                m_WorldScale = m_LocalScale;
            }
            else
            {
                m_Parent.Refresh();
                m_WorldPosition = m_Parent.TransformPoint(m_LocalPosition);
                m_WorldRotation = m_Parent.m_WorldRotation * m_LocalRotation;
                // World scale is the plain product of local scales down the chain and ignores
                // rotation; Unity's lossyScale comes from the world matrix, so a rotated child
                // under a non-uniformly scaled parent gets a different value there.
                m_WorldScale = Vector3.Scale(m_Parent.m_WorldScale, m_LocalScale);
            }
            m_Dirty = false;
        }

        // ---- local values ----

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set
            {
                m_LocalPosition = value;
                MarkDirty();
            }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set
            {
                m_LocalRotation = value.Sanitized();
                MarkDirty();
            }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set
            {
                m_LocalScale = value;
                MarkDirty();
            }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        // ---- world values ----

        public Vector3 position
        {
            get
            {
                Refresh();
                return m_WorldPosition;
            }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get
            {
                Refresh();
                return m_WorldRotation;
            }
            set
            {
                Quaternion q = value.Sanitized();
                localRotation = m_Parent == null ? q : Quaternion.Inverse(m_Parent.rotation) * q;
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Refresh();
                return m_WorldScale;
            }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
            }
        }

        // ---- point/direction conversions ----

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(SafeDiv(p.x, m_LocalScale.x), SafeDiv(p.y, m_LocalScale.y), SafeDiv(p.z, m_LocalScale.z));
        }

        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
        public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }

        private static float SafeDiv(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        // ---- movement ----

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) position += translation;
            else position += TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Translate(Vector3 translation, Transform relativeTo)
        {
            if (relativeTo != null) position += relativeTo.TransformDirection(translation);
            else position += translation;
        }

        public void Translate(float x, float y, float z, Transform relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        /// <summary>
        /// A null target throws NullReferenceException here, while Unity's LookAt(Transform) does
        /// nothing for a null target.
        /// </summary>
        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (m_Destroyed) return;
            if (parent != null && parent.m_Destroyed) parent = null;
            if (ReferenceEquals(parent, m_Parent)) return;
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot set the parent of '" + name + "' to itself or one of its children.");
                    return;
                }
            }
            Vector3 wp = Vector3.zero, ws = Vector3.one;
            Quaternion wr = Quaternion.identity;
            if (worldPositionStays)
            {
                wp = position;
                wr = rotation;
                ws = lossyScale;
            }
            bool wasActive = m_GameObject.activeInHierarchy;
            AttachRaw(parent);
            if (worldPositionStays)
            {
                if (parent == null)
                {
                    m_LocalPosition = wp;
                    m_LocalRotation = wr;
                    m_LocalScale = ws;
                }
                else
                {
                    m_LocalPosition = parent.InverseTransformPoint(wp);
                    m_LocalRotation = (Quaternion.Inverse(parent.rotation) * wr).Sanitized();
                    Vector3 ps = parent.lossyScale;
                    m_LocalScale = new Vector3(SafeDiv(ws.x, ps.x), SafeDiv(ws.y, ps.y), SafeDiv(ws.z, ps.z));
                }
                MarkDirty();
            }
            Engine.ParentChanged(m_GameObject, wasActive);
        }

        // Re-links without keeping world values or running any life cycle.
        internal void AttachRaw(Transform parent)
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
            m_Dirty = false;
            MarkDirty();
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public Transform Find(string name)
        {
            if (name == null) return null;
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                if (part == "..") next = current.m_Parent;
                else
                {
                    for (int i = 0; i < current.m_Children.Count; i++)
                    {
                        if (current.m_Children[i].name == part)
                        {
                            next = current.m_Children[i];
                            break;
                        }
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public IEnumerator GetEnumerator()
        {
            // Walks a copy made when the loop starts, so children added or removed inside the loop
            // don't change what is visited; Unity's enumerator reads the live child list by index.
            return m_Children.ToArray().GetEnumerator();
        }
    }

    // Stand-in for RectTransform: a Transform (only positions are used).
    public sealed class RectTransform : Transform
    {
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
