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

        public bool IsTag(string tag)
        {
            return Animator.StringToHash(tag) == m_Tag;
        }

        public int fullPathHash
        {
            get { return m_FullPath; }
        }

        public int shortNameHash
        {
            get { return m_ShortName; }
        }

        public int nameHash
        {
            get { return m_FullPath; }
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

        public float speedMultiplier
        {
            get { return m_SpeedMultiplier; }
        }

        public int tagHash
        {
            get { return m_Tag; }
        }

        public bool loop
        {
            get { return m_Loop; }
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

        public bool IsUserName(string name)
        {
            return false;
        }

        public int fullPathHash
        {
            get { return m_Name; }
        }

        public int nameHash
        {
            get { return m_Name; }
        }

        public int userNameHash
        {
            get { return 0; }
        }

        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        public float duration
        {
            get { return m_Duration; }
        }

        public bool anyState
        {
            get { return false; }
        }
    }
}
