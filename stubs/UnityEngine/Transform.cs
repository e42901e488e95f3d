// Stand-in for Unity's UnityEngine.Transform (engine stand-in): parent chain, children, local and world placement, and its change flag.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 m_localPosition = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        internal Transform(GameObject owner) : base(owner) { }

        // Setting the parent keeps the world placement, as in Unity.
        public Transform parent
        {
            get => m_parent;
            set
            {
                if (value == m_parent) return;
                for (Transform t = value; t != null; t = t.m_parent)
                    if (t == this) { Debug.LogError("Can't make a transform a child of itself", gameObject); return; }
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                m_parent?.children.Remove(this);
                m_parent = value;
                m_parent?.children.Add(this);
                position = pos;
                rotation = rot;
                Vector3 ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                hasChanged = true;
                Engine.RefreshActivation(gameObject);
            }
        }

        // Re-parenting while a hierarchy is built: the local placement is kept, no life cycle calls.
        internal void AttachQuietly(Transform newParent)
        {
            m_parent?.children.Remove(this);
            m_parent = newParent;
            newParent.children.Add(this);
        }

        internal void DetachQuietly()
        {
            m_parent?.children.Remove(this);
            m_parent = null;
        }

        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => children.Count;
        /// <summary>
        /// GetChild with an index out of range throws the list's ArgumentOutOfRangeException in
        /// this stub, while Unity throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // A direct child by name, or a path of names ("a/b"), inactive ones included.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) => Find(name);

        // ---- placement ----

        // Set by any change of the placement or the parent, as in Unity; whoever watches for a change clears it.
        public bool hasChanged { get; set; } = true;

        public Vector3 localPosition { get => m_localPosition; set { m_localPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_localRotation; set { m_localRotation = value; hasChanged = true; } }
        public Vector3 localScale { get => m_localScale; set { m_localScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        // The product of the scales up the chain (rotation skew is ignored).
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_localRotation) * (q - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        public Matrix4x4 localToWorldMatrix =>
            m_parent == null ? Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale)
                             : m_parent.localToWorldMatrix * Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        // Moves along the transform's own axes.
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        // Rotates about an axis of the transform's own space.
        public void Rotate(Vector3 axis, float angle) => localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);

        public void LookAt(Transform target)
        {
            Vector3 dir = target.position - position;
            if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }
}
