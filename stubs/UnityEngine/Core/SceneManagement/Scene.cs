// Stand-in for the Unity engine's Scene (UnityEngine.SceneManagement): a handle on a loaded or loading scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        public string Name;
        public int Handle;
        public int BuildIndex = -1;
        public bool IsLoaded;
        public bool IsUnloaded;

        public string Path
        {
            get { return BuildIndex >= 0 || !string.IsNullOrEmpty(Name) ? "Assets/Scenes/" + Name + ".unity" : ""; }
        }

        public Scene AsScene()
        {
            return new Scene(Handle);
        }
    }

    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        internal SceneData Data
        {
            get { return SceneManager.DataOf(m_Handle); }
        }

        public string name
        {
            get
            {
                SceneData d = Data;
                return d == null ? null : d.Name;
            }
        }

        public bool isLoaded
        {
            get
            {
                SceneData d = Data;
                return d != null && d.IsLoaded;
            }
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle != rhs.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }

        public override string ToString()
        {
            return name ?? "";
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            string name = SceneManager.RegisteredName(buildIndex);
            return name == null ? "" : "Assets/Scenes/" + name + ".unity";
        }
    }
}
