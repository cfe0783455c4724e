// Stand-in for the Unity engine's Transform and RectTransform: a parent/child tree with plain positions
// (a child's world position is its parent's plus its local one; rotation and scale do not move children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_EulerAngles;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>
        /// worldPositionStays is ignored here: localPosition is kept, so the world position moves
        /// with the new parent. The engine, given true, changes the local position so the world one
        /// stays put.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
            }
        }

        internal Transform Root()
        {
            return m_Parent == null ? this : m_Parent.Root();
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        /// <summary>A child by name; a path "a/b" goes down one level per part.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_Children).GetEnumerator();
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        /// <summary>Angles are kept in [0, 360), as the engine reports them.</summary>
        public Vector3 eulerAngles
        {
            get { return m_EulerAngles; }
            set { m_EulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        private static float Wrap(float a)
        {
            a %= 360f;
            return a < 0f ? a + 360f : a;
        }

        /// <summary>
        /// Subtracts only the world position, whereas the engine's InverseTransformPoint also
        /// undoes the transform's rotation and scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return point - position;
        }

        /// <summary>Turns the position around the point in the plane of the axis z (the UI plane).</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float rad = angle * Mathf.Deg2Rad * (axis.z < 0f ? -1f : 1f);
            Vector3 d = position - point;
            position = point + new Vector3(d.x * Mathf.Cos(rad) - d.y * Mathf.Sin(rad), d.x * Mathf.Sin(rad) + d.y * Mathf.Cos(rad), d.z);
            eulerAngles = m_EulerAngles + new Vector3(0f, 0f, angle);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // Always centred as if the pivot were (0.5, 0.5), whereas the engine places the rect
            // by the RectTransform's pivot.
            get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }
}
