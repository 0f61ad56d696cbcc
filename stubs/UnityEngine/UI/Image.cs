// Stand-in for UnityEngine.UI.Image: keeps sprite and hit-test threshold.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        [System.NonSerialized]
        private Sprite m_OverrideSprite;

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

        public float alphaHitTestMinimumThreshold
        {
            get { return m_AlphaHitTestMinimumThreshold; }
            set { m_AlphaHitTestMinimumThreshold = value; }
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

        public override void SetNativeSize()
        {
            // Unity divides the sprite rect by pixels per unit; this stub uses it unscaled.
            if (overrideSprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
            }
        }
    }
}
