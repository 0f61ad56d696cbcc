// Stand-in for UnityEngine.Material: a real property table (colours, floats, ints, vectors, textures, texture offset/scale, keywords, tags) keyed by Shader.PropertyToID.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Shader m_Shader;
        private readonly Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
        private readonly Dictionary<int, Vector2> m_TextureOffsets = new Dictionary<int, Vector2>();
        /// <summary>
        /// Texture scales are only ever filled by CopyPropertiesFromMaterial here, since the stub
        /// has no SetTextureScale or GetTextureScale, unlike Unity.
        /// </summary>
        private readonly Dictionary<int, Vector2> m_TextureScales = new Dictionary<int, Vector2>();
        private readonly Dictionary<string, string> m_Tags = new Dictionary<string, string>();
        private readonly List<string> m_Keywords = new List<string>();

        // The renderer that made this material as its own copy (Renderer.material), if any.
        internal Renderer m_InstanceOwner;
        private int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(nameof(source));
            }
            CopyPropertiesFromMaterial(source);
            m_Shader = source.m_Shader;
            name = source.name;
        }

        /// <summary>
        /// This is always "_Color" here. Unity treats a colour marked with the shader's [MainColor]
        /// attribute as the main colour and only falls back to "_Color" by default.
        /// </summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>
        /// This is always "_MainTex" here. Unity uses a texture marked with the shader's
        /// [MainTexture] attribute when there is one and otherwise falls back to "_MainTex".
        /// </summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        // -1 means "use the shader's queue" (what Unity answers through the getter is the shader's value then).
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public bool enableInstancing { get; set; }

        public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;

        // Colours: a colour and a vector property are the same slot in Unity.
        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            m_Colors[nameID] = value;
            m_Vectors.Remove(nameID);
        }

        public Color GetColor(string name)
        {
            return GetColor(Shader.PropertyToID(name));
        }

        public Color GetColor(int nameID)
        {
            Color c;
            if (m_Colors.TryGetValue(nameID, out c))
            {
                return c;
            }
            Vector4 v;
            if (m_Vectors.TryGetValue(nameID, out v))
            {
                return new Color(v.x, v.y, v.z, v.w);
            }
            return DefaultColor(nameID);
        }

        public void SetVector(string name, Vector4 value)
        {
            SetVector(Shader.PropertyToID(name), value);
        }

        public void SetVector(int nameID, Vector4 value)
        {
            m_Vectors[nameID] = value;
            m_Colors.Remove(nameID);
        }

        public Vector4 GetVector(string name)
        {
            return GetVector(Shader.PropertyToID(name));
        }

        public Vector4 GetVector(int nameID)
        {
            Vector4 v;
            if (m_Vectors.TryGetValue(nameID, out v))
            {
                return v;
            }
            Color c;
            if (m_Colors.TryGetValue(nameID, out c))
            {
                return new Vector4(c.r, c.g, c.b, c.a);
            }
            Color d = DefaultColor(nameID);
            return new Vector4(d.r, d.g, d.b, d.a);
        }

        // Floats and ints share one slot, as in Unity (SetInt stores a float).
        public void SetFloat(string name, float value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetFloat(int nameID, float value)
        {
            m_Floats[nameID] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(Shader.PropertyToID(name));
        }

        public float GetFloat(int nameID)
        {
            float f;
            return m_Floats.TryGetValue(nameID, out f) ? f : 0f;
        }

        public void SetInt(string name, int value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetTexture(string name, Texture value)
        {
            SetTexture(Shader.PropertyToID(name), value);
        }

        public void SetTexture(int nameID, Texture value)
        {
            m_Textures[nameID] = value;
        }

        public Texture GetTexture(string name)
        {
            return GetTexture(Shader.PropertyToID(name));
        }

        public Texture GetTexture(int nameID)
        {
            Texture t;
            return m_Textures.TryGetValue(nameID, out t) ? t : null;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            SetTextureOffset(Shader.PropertyToID(name), value);
        }

        public void SetTextureOffset(int nameID, Vector2 value)
        {
            m_TextureOffsets[nameID] = value;
        }

        public Vector2 GetTextureOffset(int nameID)
        {
            Vector2 v;
            return m_TextureOffsets.TryGetValue(nameID, out v) ? v : Vector2.zero;
        }

        public void EnableKeyword(string keyword)
        {
            if (!m_Keywords.Contains(keyword))
            {
                m_Keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword)
        {
            m_Keywords.Remove(keyword);
        }

        public void SetOverrideTag(string tag, string val)
        {
            if (string.IsNullOrEmpty(val))
            {
                m_Tags.Remove(tag);
            }
            else
            {
                m_Tags[tag] = val;
            }
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null)
            {
                return;
            }
            Copy(mat.m_Colors, m_Colors);
            Copy(mat.m_Floats, m_Floats);
            Copy(mat.m_Vectors, m_Vectors);
            Copy(mat.m_Textures, m_Textures);
            Copy(mat.m_TextureOffsets, m_TextureOffsets);
            Copy(mat.m_TextureScales, m_TextureScales);
            Copy(mat.m_Tags, m_Tags);
            m_Keywords.Clear();
            m_Keywords.AddRange(mat.m_Keywords);
            m_RenderQueue = mat.m_RenderQueue;
            enableInstancing = mat.enableInstancing;
            globalIlluminationFlags = mat.globalIlluminationFlags;
        }

        private static void Copy<TKey, TValue>(Dictionary<TKey, TValue> from, Dictionary<TKey, TValue> to)
        {
            to.Clear();
            foreach (KeyValuePair<TKey, TValue> kv in from)
            {
                to[kv.Key] = kv.Value;
            }
        }

        // The built-in shaders' defaults for the colours the game reads before setting them: the main colour is
        // white, an emission colour black; anything else unset reads as (0, 0, 0, 0), as Unity answers.
        private static Color DefaultColor(int nameID)
        {
            string propertyName = Shader.IDToName(nameID);
            if (propertyName == "_Color")
            {
                return Color.white;
            }
            if (propertyName == "_EmissionColor")
            {
                return Color.black;
            }
            return new Color(0f, 0f, 0f, 0f);
        }
    }

    [System.Flags]
    public enum MaterialGlobalIlluminationFlags
    {
        None = 0,
        RealtimeEmissive = 1,
        BakedEmissive = 2,
        EmissiveIsBlack = 4,
        AnyEmissive = 3
    }
}
