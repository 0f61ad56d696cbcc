// Stand-in for the Unity engine's AnimatorStateInfo and AnimatorTransitionInfo (UnityEngine): what the stand-in Animator reports about its current state and transition.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal int m_ShortName;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;
        internal float m_SpeedMultiplier;
        internal int m_Tag;
        internal bool m_Loop;

        // True for the state's short name or its full path ("Base Layer.<name>").
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_ShortName;
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        public float length
        {
            get { return m_Length; }
        }

        public float speed
        {
            get { return m_Speed; }
        }
    }

    // The empty transition, unless a transition declared with Animator.AddTransition is running.
    public struct AnimatorTransitionInfo
    {
        internal int m_Name;
        internal float m_NormalizedTime;
        internal float m_Duration;

        public bool IsName(string name)
        {
            return m_Name != 0 && Animator.StringToHash(name) == m_Name;
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }
    }
}
