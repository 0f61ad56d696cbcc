// Stand-in for UnityEngine.UI.Text: keeps text, font and layout settings.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private Font m_Font;

        [TextArea(3, 10)]
        [SerializeField]
        protected string m_Text = string.Empty;

        [SerializeField]
        private int m_FontSize = 14;

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public override Texture mainTexture
        {
            get
            {
                if (font != null && font.material != null && font.material.mainTexture != null)
                {
                    return font.material.mainTexture;
                }
                return m_Material != null ? m_Material.mainTexture : s_WhiteTexture2D;
            }
        }
    }
}
