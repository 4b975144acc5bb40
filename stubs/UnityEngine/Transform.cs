// Stand-in for Unity's Transform and RectTransform (UnityEngine): parent and ordered children,
// Find by path, local and world position/scale/rotation. Plain 2D rule: world position is the
// parent's world position plus the parent's world scale times the local position; rotation
// turns the object itself and does not move its children.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Vector3 m_localScale = Vector3.one;
        internal Vector3 m_localEuler;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in cur.children)
                {
                    if (child.name == part) { next = child; break; }
                }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            bool was = gameObject.activeInHierarchy;
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                eulerAngles = euler;
            }
            if (was != gameObject.activeInHierarchy) Player.ActivationChanged(gameObject, !was);
        }

        public void SetAsLastSibling()
        {
            if (m_parent == null) return;
            m_parent.children.Remove(this);
            m_parent.children.Add(this);
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }
        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition); }
            set
            {
                if (m_parent == null) { m_localPosition = value; return; }
                Vector3 d = value - m_parent.position, s = m_parent.lossyScale;
                m_localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        public Vector3 eulerAngles
        {
            get { return m_parent == null ? m_localEuler : m_parent.eulerAngles + m_localEuler; }
            set { m_localEuler = m_parent == null ? value : value - m_parent.eulerAngles; }
        }
        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        /// <summary>
        /// relativeTo is ignored here, while Unity rotates about world axes when it is Space.World.
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Vector3 e = m_localEuler + axis * angle;
            m_localEuler = new Vector3(e.x % 360f, e.y % 360f, e.z % 360f);
        }
    }

    /// <summary>anchoredPosition is the local position's x and y, as with centred anchors.</summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { m_localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }

        /// <summary>Sets the size along the axis; with stretched anchors the parent's part is left out.</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size);
        }
    }
}
