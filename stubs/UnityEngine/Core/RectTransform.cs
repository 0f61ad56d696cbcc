// Stand-in for the Unity engine's RectTransform (UnityEngine): anchors, pivot, size and the derived offsets and rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);

        RectTransform()
        {
        }

        Vector2 ParentSize()
        {
            RectTransform p = m_Parent as RectTransform;
            if ((object)p == null)
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            return new Vector2(r.width, r.height);
        }

        // Where anchoredPosition is measured from, in the parent's local space.
        Vector2 AnchorReference()
        {
            RectTransform p = m_Parent as RectTransform;
            if ((object)p == null)
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 r = AnchorReference();
                return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference();
                m_LocalPosition = new Vector3(r.x + value.x, r.y + value.y, m_LocalPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector3(a.x, a.y, m_LocalPosition.z);
            }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                m_LocalPosition = new Vector3(m_LocalPosition.x, m_LocalPosition.y, value.z);
            }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set
            {
                Vector2 a = anchoredPosition;
                m_AnchorMin = value;
                anchoredPosition = a;
            }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set
            {
                Vector2 a = anchoredPosition;
                m_AnchorMax = value;
                anchoredPosition = a;
            }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set
            {
                Vector2 a = anchoredPosition;
                m_Pivot = value;
                anchoredPosition = a;
            }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 offsetMin
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y);
            }
            set
            {
                Vector2 cur = offsetMin;
                Vector2 offset = new Vector2(value.x - cur.x, value.y - cur.y);
                Vector2 a = anchoredPosition;
                m_SizeDelta = new Vector2(m_SizeDelta.x - offset.x, m_SizeDelta.y - offset.y);
                anchoredPosition = new Vector2(a.x + offset.x * (1f - m_Pivot.x), a.y + offset.y * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y));
            }
            set
            {
                Vector2 cur = offsetMax;
                Vector2 offset = new Vector2(value.x - cur.x, value.y - cur.y);
                Vector2 a = anchoredPosition;
                m_SizeDelta = new Vector2(m_SizeDelta.x + offset.x, m_SizeDelta.y + offset.y);
                anchoredPosition = new Vector2(a.x + offset.x * m_Pivot.x, a.y + offset.y * m_Pivot.y);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                float w = ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
        {
            Vector2 ps = ParentSize();
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta = new Vector2(size - ps.x * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y);
            }
            else
            {
                m_SizeDelta = new Vector2(m_SizeDelta.x, size - ps.y * (m_AnchorMax.y - m_AnchorMin.y));
            }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        internal void EngineCopyRect(RectTransform other)
        {
            m_AnchorMin = other.m_AnchorMin;
            m_AnchorMax = other.m_AnchorMax;
            m_Pivot = other.m_Pivot;
            m_SizeDelta = other.m_SizeDelta;
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }
    }
}
