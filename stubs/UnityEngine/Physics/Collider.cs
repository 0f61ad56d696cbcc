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

        public float contactOffset { get; set; } = 0.01f;

        public PhysicMaterial material { get; set; }

        public PhysicMaterial sharedMaterial { get; set; }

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

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = ray.direction;
            if (dir.sqrMagnitude < 1e-12f)
            {
                return false;
            }
            dir = dir.normalized;
            float t;
            Vector3 normal;
            if (!PhysicsMath.RayBox(EngineWorldBounds(), ray.origin, dir, out t, out normal) || t > maxDistance)
            {
                return false;
            }
            hitInfo.m_Point = ray.origin + dir * t;
            hitInfo.m_Normal = normal;
            hitInfo.m_Distance = t;
            hitInfo.m_Collider = this;
            return true;
        }
    }

    // Stand-in for the Unity engine's PhysicMaterial: keeps its values only.
    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }

        public float dynamicFriction { get; set; } = 0.6f;

        public float staticFriction { get; set; } = 0.6f;

        public float bounciness { get; set; }
    }
}
