// Stand-in for UnityEngine.Font: a named font, nothing rasterised.
namespace UnityEngine
{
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
    }
}
