// Stand-in for the Unity engine's Rigidbody2D (UnityEngine): keeps what the game sets; moved in the x/y plane by the stand-in's fixed step.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        Vector2 m_Velocity;
        float m_AngularVelocity;
        internal Vector2 m_PendingAcceleration;
        internal bool m_HasMovePosition;
        internal Vector2 m_MovePosition;
        internal bool m_Sleeping;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                m_Sleeping = false;
            }
        }

        public RigidbodyType2D bodyType { get; set; }

        public bool simulated { get; set; } = true;

        public float gravityScale { get; set; } = 1f;

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public RigidbodyConstraints2D constraints { get; set; }

        /// <summary>
        /// The setter writes the transform straight away. Unity moves the body at once but updates
        /// the Transform only after the next physics step.
        /// </summary>
        public Vector2 position
        {
            get { return transform.position; }
            set
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(value.x, value.y, p.z);
            }
        }

        /// <summary>
        /// This reads eulerAngles.z, which wraps into 0 to 360. Unity's Rigidbody2D.rotation keeps
        /// the body's own angle, which can go past 360 or below zero. The setter writes the
        /// transform straight away, like position does.
        /// </summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void Sleep()
        {
            m_Sleeping = true;
        }

        public void WakeUp()
        {
            m_Sleeping = false;
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            m_Sleeping = false;
            float m = mass > 0f ? mass : 1f;
            if (mode == ForceMode2D.Impulse)
            {
                m_Velocity += force / m;
            }
            else
            {
                m_PendingAcceleration += force / m;
            }
        }

        internal void EngineIntegrate(float dt)
        {
            if (!simulated)
            {
                return;
            }
            if (m_HasMovePosition)
            {
                position = m_MovePosition;
                m_HasMovePosition = false;
            }
            if (bodyType == RigidbodyType2D.Static || m_Sleeping)
            {
                m_PendingAcceleration = Vector2.zero;
                return;
            }
            Vector2 v = m_Velocity;
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                v += Physics.s_Gravity2D * (gravityScale * dt);
                v += m_PendingAcceleration * dt;
                if (drag > 0f)
                {
                    v *= 1f / (1f + drag * dt);
                }
            }
            m_PendingAcceleration = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
            float w = m_AngularVelocity;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) w = 0f;
            m_Velocity = v;
            m_AngularVelocity = w;
            if (v.x != 0f || v.y != 0f)
            {
                Vector3 p = transform.position;
                transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
            }
            if (w != 0f)
            {
                rotation = rotation + w * dt;
            }
        }
    }
}
