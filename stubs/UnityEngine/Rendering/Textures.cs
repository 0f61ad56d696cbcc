// Stand-in for UnityEngine textures (Texture, Texture2D with a real pixel array, RenderTexture with a temporary pool, Cubemap) and their enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        R16 = 9,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14,
        RHalf = 15,
        RGHalf = 16,
        RGBAHalf = 17,
        RFloat = 18,
        RGFloat = 19,
        RGBAFloat = 20
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Shadowmap = 3,
        RGB565 = 4,
        ARGB4444 = 5,
        ARGB1555 = 6,
        Default = 7,
        ARGB2101010 = 8,
        DefaultHDR = 9,
        ARGBFloat = 11,
        RGFloat = 12,
        RGHalf = 13,
        RFloat = 14,
        RHalf = 15,
        R8 = 16
    }

    public class Texture : Object
    {
        private int m_Width;
        private int m_Height;

        protected Texture()
        {
        }

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        internal void SetSize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
        }
    }

    public class Texture2D : Texture
    {
        private static Texture2D s_White;

        private Color[] m_Pixels;
        private TextureFormat m_Format;
        private bool m_MipChain;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture dimensions must not be negative");
            }
            SetSize(width, height);
            m_Format = textureFormat;
            m_MipChain = mipChain;
            m_Pixels = new Color[width * height];
            // A new Unity texture's pixels are grey-ish white until set; use opaque white.
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                m_Pixels[i] = Color.white;
            }
        }

        public static Texture2D whiteTexture
        {
            get
            {
                if (s_White == null)
                {
                    s_White = Filled(Color.white, "UnityWhite");
                }
                return s_White;
            }
        }

        private static Texture2D Filled(Color c, string n)
        {
            Texture2D t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            for (int i = 0; i < t.m_Pixels.Length; i++)
            {
                t.m_Pixels[i] = c;
            }
            t.name = n;
            return t;
        }

        public override int width
        {
            get { return base.width; }
            set { throw new NotSupportedException("Texture2D width is read-only; use Resize."); }
        }

        public override int height
        {
            get { return base.height; }
            set { throw new NotSupportedException("Texture2D height is read-only; use Resize."); }
        }

        public Color[] GetPixels()
        {
            return GetPixels(0);
        }

        public Color[] GetPixels(int miplevel)
        {
            // miplevel is ignored: every level answers a copy of the full-size array, whereas
            // Unity returns the pixels of the asked mip level, which is smaller above level 0.
            return (Color[])m_Pixels.Clone();
        }

        // A block of the texture, row by row from its bottom-left corner x, y.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
            {
                throw new ArgumentException("Texture rectangle is out of bounds");
            }
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                Array.Copy(m_Pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            }
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(colors, 0);
        }

        /// <summary>
        /// miplevel is ignored here too and the full-size pixels are always written, whereas Unity
        /// writes the asked mip level.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel)
        {
            if (colors == null)
            {
                throw new ArgumentNullException(nameof(colors));
            }
            if (colors.Length < m_Pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, m_Pixels, m_Pixels.Length);
        }

        public void Apply()
        {
            Apply(true, false);
        }

        // Nothing is uploaded anywhere; the pixel array already is the texture.
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }
    }

    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> s_Pool = new List<RenderTexture>();
        private static readonly HashSet<RenderTexture> s_InUse = new HashSet<RenderTexture>();

        private bool m_Created;

        static RenderTexture()
        {
            EngineHost.Resetting += () =>
            {
                s_Pool.Clear();
                s_InUse.Clear();
                active = null;
            };
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        /// <summary>
        /// Create only marks the texture created and always returns true, whereas Unity allocates
        /// the GPU resource and can return false.
        /// </summary>
        public bool Create()
        {
            m_Created = true;
            return true;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
        }

        // A released texture of the same description is reused, as Unity's pool does.
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            s_Pool.RemoveAll(t => t == null);
            foreach (RenderTexture t in s_Pool)
            {
                if (!s_InUse.Contains(t) && t.width == width && t.height == height && t.depth == depthBuffer && t.format == format)
                {
                    s_InUse.Add(t);
                    return t;
                }
            }
            RenderTexture created = new RenderTexture(width, height, depthBuffer, format);
            created.name = "TempBuffer " + s_Pool.Count + " " + width + "x" + height;
            created.Create();
            s_Pool.Add(created);
            s_InUse.Add(created);
            return created;
        }

        /// <summary>
        /// A released texture stays in the pool until EngineHost resets, whereas Unity frees
        /// temporaries that go unused for a few frames.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null)
            {
                s_InUse.Remove(temp);
            }
        }
    }

    /// <summary>
    /// Only the type exists here: no constructor taking a size or format and no per-face pixel
    /// access, unlike Unity's Cubemap.
    /// </summary>
    public sealed class Cubemap : Texture
    {
    }
}
