// Stand-in for the Unity engine's Rigidbody (UnityEngine): keeps what the game sets; moved by the stand-in's fixed step.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;
        // Accelerations waiting for the next fixed step (Force / Acceleration modes).
        internal Vector3 m_PendingAcceleration;
        internal Vector3 m_PendingAngularAcceleration;
        internal bool m_HasMovePosition;
        internal Vector3 m_MovePosition;
        internal bool m_HasMoveRotation;
        internal Quaternion m_MoveRotation;
        internal bool m_Sleeping;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                m_Sleeping = false;
            }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set
            {
                m_AngularVelocity = value;
                m_Sleeping = false;
            }
        }

        public bool isKinematic { get; set; }

        public bool useGravity { get; set; } = true;

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public RigidbodyConstraints constraints { get; set; }

        public float maxAngularVelocity { get; set; } = 7f;

        public float maxDepenetrationVelocity { get; set; } = 10f;

        public bool detectCollisions { get; set; } = true;

        /// <summary>
        /// Unity works out the centre of mass from the attached colliders unless it is set; here it
        /// stays at the local origin (zero) until assigned, so worldCenterOfMass is the transform's
        /// position by default.
        /// </summary>
        public Vector3 centerOfMass { get; set; }

        public Vector3 worldCenterOfMass
        {
            get { return transform.TransformPoint(centerOfMass); }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Apply(force, mode, ref m_PendingAcceleration, ref m_Velocity);
        }

        // The stand-in has no inertia tensor: torque is divided by the mass.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Apply(torque, mode, ref m_PendingAngularAcceleration, ref m_AngularVelocity);
        }

        // Force and Acceleration act over the next fixed step; Impulse and VelocityChange change the velocity now.
        void Apply(Vector3 amount, ForceMode mode, ref Vector3 pending, ref Vector3 velocity)
        {
            if (isKinematic)
            {
                return;
            }
            m_Sleeping = false;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force:
                    pending += amount / m;
                    break;
                case ForceMode.Acceleration:
                    pending += amount;
                    break;
                case ForceMode.Impulse:
                    velocity += amount / m;
                    break;
                case ForceMode.VelocityChange:
                    velocity += amount;
                    break;
            }
        }

        // As documented: the force falls off linearly to zero at explosionRadius (radius 0 = no fall-off), pushes
        // away from the explosion, whose position is lowered by upwardsModifier for the direction.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 center = worldCenterOfMass;
            float distance = Vector3.Distance(center, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            Vector3 from = explosionPosition;
            from.y -= upwardsModifier;
            Vector3 dir = center - from;
            dir = dir.sqrMagnitude > 1e-12f ? dir.normalized : Vector3.up;
            float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(dir * (explosionForce * scale), mode);
        }

        // One fixed step of motion: gravity, pending forces, drag, constraints, then position and rotation.
        internal void EngineIntegrate(float dt)
        {
            if (m_HasMovePosition)
            {
                transform.position = m_MovePosition;
                m_HasMovePosition = false;
            }
            if (m_HasMoveRotation)
            {
                transform.rotation = m_MoveRotation;
                m_HasMoveRotation = false;
            }
            if (isKinematic)
            {
                m_PendingAcceleration = Vector3.zero;
                m_PendingAngularAcceleration = Vector3.zero;
                return;
            }
            if (m_Sleeping)
            {
                return;
            }
            Vector3 v = m_Velocity;
            if (useGravity)
            {
                v += Physics.gravity * dt;
            }
            v += m_PendingAcceleration * dt;
            m_PendingAcceleration = Vector3.zero;
            if (drag > 0f)
            {
                v *= 1f / (1f + drag * dt);
            }
            Vector3 w = m_AngularVelocity + m_PendingAngularAcceleration * dt;
            m_PendingAngularAcceleration = Vector3.zero;
            if (angularDrag > 0f)
            {
                w *= 1f / (1f + angularDrag * dt);
            }
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            if (maxAngularVelocity >= 0f && w.magnitude > maxAngularVelocity)
            {
                w = w.normalized * maxAngularVelocity;
            }
            m_Velocity = v;
            m_AngularVelocity = w;
            if (v.sqrMagnitude > 0f)
            {
                transform.position = transform.position + v * dt;
            }
            float speed = w.magnitude;
            if (speed > 1e-9f)
            {
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * transform.rotation;
            }
        }
    }
}
