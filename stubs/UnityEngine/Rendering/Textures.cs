// Stand-in for UnityEngine textures (Texture, Texture2D with a real pixel array, RenderTexture with a temporary pool, Cubemap) and their enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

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

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }

    public enum CubemapFace
    {
        Unknown = -1,
        PositiveX = 0,
        NegativeX = 1,
        PositiveY = 2,
        NegativeY = 3,
        PositiveZ = 4,
        NegativeZ = 5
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

        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        public TextureWrapMode wrapModeU
        {
            get { return wrapMode; }
            set { wrapMode = value; }
        }

        public TextureWrapMode wrapModeV
        {
            get { return wrapMode; }
            set { wrapMode = value; }
        }

        public int anisoLevel { get; set; } = 1;

        public float mipMapBias { get; set; }

        public Vector2 texelSize
        {
            get { return new Vector2(width > 0 ? 1f / width : 0f, height > 0 ? 1f / height : 0f); }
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
        private static Texture2D s_Black;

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

        public static Texture2D blackTexture
        {
            get
            {
                if (s_Black == null)
                {
                    s_Black = Filled(Color.black, "UnityBlack");
                }
                return s_Black;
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

        public TextureFormat format
        {
            get { return m_Format; }
        }

        public int mipmapCount
        {
            get { return m_MipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1; }
        }

        public bool isReadable
        {
            get { return true; }
        }

        private int Index(int x, int y)
        {
            // Unity wraps or clamps out-of-range coordinates according to wrapMode.
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            else
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            return y * width + x;
        }

        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0)
            {
                return Color.clear;
            }
            return m_Pixels[Index(x, y)];
        }

        public Color GetPixelBilinear(float u, float v)
        {
            if (width == 0 || height == 0)
            {
                return Color.clear;
            }
            float fx = u * width - 0.5f;
            float fy = v * height - 0.5f;
            int x0 = Mathf.FloorToInt(fx);
            int y0 = Mathf.FloorToInt(fy);
            float tx = fx - x0;
            float ty = fy - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(a, b, ty);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height)
            {
                return;
            }
            m_Pixels[y * width + x] = color;
        }

        public Color[] GetPixels()
        {
            return GetPixels(0);
        }

        public Color[] GetPixels(int miplevel)
        {
            return (Color[])m_Pixels.Clone();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(m_Pixels, (y + j) * width + x, result, j * blockWidth, blockWidth);
            }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(colors, 0);
        }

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

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least blockWidth*blockHeight");
            }
            for (int j = 0; j < blockHeight; j++)
            {
                Array.Copy(colors, j * blockWidth, m_Pixels, (y + j) * width + x, blockWidth);
            }
        }

        public Color32[] GetPixels32()
        {
            Color32[] result = new Color32[m_Pixels.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = m_Pixels[i];
            }
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < m_Pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                m_Pixels[i] = colors[i];
            }
        }

        private void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > width || y + h > height)
            {
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + "," + y + "," + w + "," + h + ")");
            }
        }

        public void Apply()
        {
            Apply(true, false);
        }

        public void Apply(bool updateMipmaps)
        {
            Apply(updateMipmaps, false);
        }

        // Nothing is uploaded anywhere; the pixel array already is the texture.
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        public bool Resize(int width, int height)
        {
            SetSize(width, height);
            m_Pixels = new Color[width * height];
            return true;
        }

        public void ReadPixels(Rect source, int destX, int destY)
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

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            SetSize(width, height);
            this.depth = depth;
            this.format = format;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
            : this(width, height, depth, format)
        {
        }

        public RenderTexture(RenderTexture textureToCopy)
            : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format)
        {
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public int antiAliasing { get; set; } = 1;

        public bool useMipMap { get; set; }

        public bool IsCreated()
        {
            return m_Created;
        }

        public bool Create()
        {
            m_Created = true;
            return true;
        }

        public void Release()
        {
            m_Created = false;
        }

        public void DiscardContents()
        {
        }

        public static RenderTexture GetTemporary(int width, int height)
        {
            return GetTemporary(width, height, 0, RenderTextureFormat.Default);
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

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            return GetTemporary(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null)
            {
                s_InUse.Remove(temp);
            }
        }
    }

    public sealed class Cubemap : Texture
    {
        private readonly Color[][] m_Faces = new Color[6][];

        public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
        {
            SetSize(width, width);
            this.format = textureFormat;
            for (int i = 0; i < 6; i++)
            {
                m_Faces[i] = new Color[width * width];
            }
        }

        public TextureFormat format { get; private set; }

        public Color GetPixel(CubemapFace face, int x, int y)
        {
            if (face < CubemapFace.PositiveX || x < 0 || y < 0 || x >= width || y >= height)
            {
                return Color.clear;
            }
            return m_Faces[(int)face][y * width + x];
        }

        public void SetPixel(CubemapFace face, int x, int y, Color color)
        {
            if (face < CubemapFace.PositiveX || x < 0 || y < 0 || x >= width || y >= height)
            {
                return;
            }
            m_Faces[(int)face][y * width + x] = color;
        }

        public void Apply()
        {
        }
    }
}
