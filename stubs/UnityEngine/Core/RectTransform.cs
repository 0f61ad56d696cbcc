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

        internal void EngineCopyRect(RectTransform other)
        {
            m_AnchorMin = other.m_AnchorMin;
            m_AnchorMax = other.m_AnchorMax;
            m_Pivot = other.m_Pivot;
            m_SizeDelta = other.m_SizeDelta;
        }
    }
}
