// Stand-in for TextMesh Pro's TMP_Text (TMPro): a UI graphic keeping its text and outline settings; nothing is rendered.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = "";

        [SerializeField]
        protected float m_outlineWidth;

        [SerializeField]
        protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);

        [SerializeField]
        protected float m_fontSize = 36f;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public float outlineWidth
        {
            get { return m_outlineWidth; }
            set { m_outlineWidth = value; }
        }

        public Color32 outlineColor
        {
            get { return m_outlineColor; }
            set { m_outlineColor = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }
}
