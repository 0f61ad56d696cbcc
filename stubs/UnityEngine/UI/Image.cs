// Stand-in for UnityEngine.UI.Image: keeps sprite, type, fill settings and hit-test threshold.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        public enum OriginHorizontal
        {
            Left,
            Right
        }

        public enum OriginVertical
        {
            Bottom,
            Top
        }

        [SerializeField]
        private Sprite m_Sprite;

        [System.NonSerialized]
        private Sprite m_OverrideSprite;

        [SerializeField]
        private Type m_Type = Type.Simple;

        [SerializeField]
        private bool m_PreserveAspect;

        [SerializeField]
        private bool m_FillCenter = true;

        [SerializeField]
        private FillMethod m_FillMethod = FillMethod.Radial360;

        [Range(0, 1)]
        [SerializeField]
        private float m_FillAmount = 1.0f;

        [SerializeField]
        private bool m_FillClockwise = true;

        [SerializeField]
        private int m_FillOrigin;

        private float m_AlphaHitTestMinimumThreshold;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite != value)
                {
                    m_Sprite = value;
                    SetAllDirty();
                }
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        public bool fillCenter
        {
            get { return m_FillCenter; }
            set { m_FillCenter = value; }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set { m_FillMethod = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { m_FillClockwise = value; }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { m_FillOrigin = value; }
        }

        public float alphaHitTestMinimumThreshold
        {
            get { return m_AlphaHitTestMinimumThreshold; }
            set { m_AlphaHitTestMinimumThreshold = value; }
        }

        [System.Obsolete("eventAlphaThreshold has been deprecated. Use alphaHitTestMinimumThreshold instead.")]
        public float eventAlphaThreshold
        {
            get { return 1 - alphaHitTestMinimumThreshold; }
            set { alphaHitTestMinimumThreshold = 1 - value; }
        }

        public bool hasBorder
        {
            get { return overrideSprite != null && overrideSprite.border.sqrMagnitude > 0f; }
        }

        public override Texture mainTexture
        {
            get
            {
                if (overrideSprite == null)
                {
                    return m_Material != null && m_Material.mainTexture != null ? m_Material.mainTexture : s_WhiteTexture2D;
                }
                return overrideSprite.texture;
            }
        }

        public float preferredWidth
        {
            get { return overrideSprite != null ? overrideSprite.rect.width : 0f; }
        }

        public float preferredHeight
        {
            get { return overrideSprite != null ? overrideSprite.rect.height : 0f; }
        }

        public override void SetNativeSize()
        {
            if (overrideSprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
            }
        }
    }
}
