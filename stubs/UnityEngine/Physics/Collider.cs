// Stand-in for the Unity engine's Collider (UnityEngine): keeps what the game sets; the stand-in physics uses its world bounds.
namespace UnityEngine
{
    public class Collider : Component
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
                if (!m_Destroyed)
                {
                    EngineRefreshLive();
                }
            }
        }

        internal override bool EngineSelfEnabled
        {
            get { return m_Enabled; }
        }

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                if ((object)m_GameObject == null)
                {
                    return null;
                }
                return GetComponentInParent<Rigidbody>();
            }
        }

        // World axis-aligned box around the collider, from the transform's position, rotation and lossy scale.
        public Bounds bounds
        {
            get { return EngineWorldBounds(); }
        }

        internal virtual Bounds EngineWorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        // Whether a live collider takes part in physics: enabled, on an active object, not destroyed.
        internal bool EngineTakesPart
        {
            get { return !m_Destroyed && m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return PhysicsMath.ClosestPointOnBox(EngineWorldBounds(), position);
        }

        public virtual Vector3 ClosestPoint(Vector3 position)
        {
            return PhysicsMath.ClosestPointOnBox(EngineWorldBounds(), position);
        }
    }
}
