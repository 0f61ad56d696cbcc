// Stand-in for the Unity engine's Behaviour (UnityEngine): an enabled flag that sends OnEnable/OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                // A destroyed component just stores the flag here, where Unity throws
                // MissingReferenceException.
                if (!m_Destroyed)
                {
                    EngineHost.RefreshComponent(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !m_Destroyed && m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        internal override bool EngineSelfEnabled
        {
            get { return m_Enabled; }
        }
    }
}
