// Stand-in for UnityEngine.Shader: a named shader (Find answers one per name) and stable property ids (PropertyToID).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        private static readonly List<string> s_Names = new List<string>();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<int, float> s_GlobalFloats = new Dictionary<int, float>();
        private static readonly Dictionary<int, Color> s_GlobalColors = new Dictionary<int, Color>();
        private static readonly Dictionary<int, Vector4> s_GlobalVectors = new Dictionary<int, Vector4>();
        private static readonly Dictionary<int, Texture> s_GlobalTextures = new Dictionary<int, Texture>();

        static Shader()
        {
            EngineHost.Resetting += () =>
            {
                s_GlobalFloats.Clear();
                s_GlobalColors.Clear();
                s_GlobalVectors.Clear();
                s_GlobalTextures.Clear();
            };
        }

        internal Shader(string shaderName)
        {
            name = shaderName;
        }

        public int renderQueue
        {
            get { return 2000; }
        }

        // Any shader name is found: there are no shader assets here, so Find hands out one shared Shader per name.
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Shader shader;
            if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader(name);
                s_Shaders[name] = shader;
            }
            return shader;
        }

        // Ids are handed out in first-asked order and stay the same for the whole process (as in Unity).
        public static int PropertyToID(string name)
        {
            if (name == null)
            {
                name = string.Empty;
            }
            lock (s_Ids)
            {
                int id;
                if (!s_Ids.TryGetValue(name, out id))
                {
                    id = s_Names.Count;
                    s_Names.Add(name);
                    s_Ids[name] = id;
                }
                return id;
            }
        }

        internal static string IDToName(int id)
        {
            lock (s_Ids)
            {
                return id >= 0 && id < s_Names.Count ? s_Names[id] : null;
            }
        }
    }
}
