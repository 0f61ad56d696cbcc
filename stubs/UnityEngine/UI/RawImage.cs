// Stand-in for UnityEngine.UI.RawImage: keeps texture and uvRect.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        [SerializeField]
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set { m_UVRect = value; }
        }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture == null)
                {
                    return material != null && material.mainTexture != null ? material.mainTexture : s_WhiteTexture2D;
                }
                return m_Texture;
            }
        }

        public override void SetNativeSize()
        {
            Texture tex = mainTexture;
            if (tex != null && rectTransform != null)
            {
                // Unity rounds to whole pixels and collapses the anchors; this stub does neither.
                rectTransform.sizeDelta = new Vector2(tex.width * uvRect.width, tex.height * uvRect.height);
            }
        }
    }
}
