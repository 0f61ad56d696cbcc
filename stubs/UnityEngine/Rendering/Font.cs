// Stand-in for UnityEngine.Font and the text enums FontStyle and TextAnchor: a named font with a size, nothing rasterised.
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public sealed class Font : Object
    {
        private Material m_Material;

        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public string[] fontNames { get; set; }

        public bool dynamic
        {
            get { return true; }
        }

        public int fontSize { get; internal set; } = 16;

        public int lineHeight
        {
            get { return fontSize; }
        }

        public bool HasCharacter(char c)
        {
            return true;
        }

        public static string[] GetOSInstalledFontNames()
        {
            return new string[0];
        }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            Font f = new Font(fontname);
            f.fontNames = new[] { fontname };
            f.fontSize = size;
            return f;
        }

        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size)
        {
            Font f = new Font(fontnames != null && fontnames.Length > 0 ? fontnames[0] : string.Empty);
            f.fontNames = fontnames;
            f.fontSize = size;
            return f;
        }
    }
}
