// Stand-in for TextMesh Pro's TMP_Text (TMPro): a UI graphic keeping its outline settings; nothing is rendered.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected float m_outlineWidth;

        [SerializeField]
        protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);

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
    }
}
