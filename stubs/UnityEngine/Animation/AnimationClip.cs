// Stand-in for the Unity engine's Motion, AnimationClip and RuntimeAnimatorController (UnityEngine): assets that keep their name and length; nothing is animated.
namespace UnityEngine
{
    public class Motion : Object
    {
        public virtual bool isLooping
        {
            get { return false; }
        }
    }

    public class AnimationClip : Motion
    {
        float m_Length;
        bool m_Loop;

        public AnimationClip()
        {
        }

        // Host side: a clip of the given length in seconds (the engine reads it from the asset).
        public AnimationClip(string name, float length, bool loop = false)
        {
            this.name = name;
            m_Length = Mathf.Max(0f, length);
            m_Loop = loop;
        }

        public float length
        {
            get { return m_Length; }
        }

        public override bool isLooping
        {
            get { return m_Loop; }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] m_Clips = new AnimationClip[0];

        public RuntimeAnimatorController()
        {
        }

        internal AnimationClip EngineFindClip(string clipName)
        {
            foreach (AnimationClip c in m_Clips)
            {
                if (c != null && c.name == clipName)
                {
                    return c;
                }
            }
            return null;
        }
    }
}
