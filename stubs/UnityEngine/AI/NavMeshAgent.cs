// Stand-in for the Unity engine's NavMeshAgent (UnityEngine.AI): keeps what the game sets and walks its transform straight to the destination at `speed` each frame.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        bool m_HasPath;
        Vector3 m_Velocity;

        static NavMeshAgent()
        {
            EngineHost.FrameTick += EngineMoveAll;
        }

        public float speed { get; set; } = 3.5f;

        // Degrees per second.
        public float angularSpeed { get; set; } = 120f;

        public float stoppingDistance { get; set; }

        public bool updatePosition { get; set; } = true;

        public bool updateRotation { get; set; } = true;

        public bool isStopped { get; set; }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        // Moves the agent to the position; the current path is dropped.
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_HasPath = false;
            m_Velocity = Vector3.zero;
            return true;
        }

        internal override void OnEngineDisabled()
        {
            m_Velocity = Vector3.zero;
        }

        static void EngineMoveAll(float deltaTime)
        {
            List<NavMeshAgent> agents = new List<NavMeshAgent>(EngineHost.ActiveComponents<NavMeshAgent>());
            foreach (NavMeshAgent a in agents)
            {
                if (a.isActiveAndEnabled)
                {
                    a.EngineMove(deltaTime);
                }
            }
        }

        // Straight towards the destination at `speed`, stopping at stoppingDistance; turns towards the walking
        // direction at angularSpeed when updateRotation is set. The path ends when the destination is reached.
        internal void EngineMove(float dt)
        {
            if (!m_HasPath || isStopped || dt <= 0f)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= stoppingDistance || dist < 1e-5f)
            {
                m_Velocity = Vector3.zero;
                if (dist < 1e-5f)
                {
                    m_HasPath = false;
                }
                return;
            }
            Vector3 dir = to / dist;
            float step = Mathf.Min(speed * dt, dist - stoppingDistance);
            m_Velocity = dir * speed;
            if (updatePosition)
            {
                transform.position = pos + dir * step;
            }
            if (updateRotation)
            {
                Vector3 flat = new Vector3(dir.x, 0f, dir.z);
                if (flat.sqrMagnitude > 1e-8f)
                {
                    Quaternion target = Quaternion.LookRotation(flat);
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, target, angularSpeed * dt);
                }
            }
            if (Vector3.Distance(transform.position, m_Destination) < 1e-5f)
            {
                m_HasPath = false;
                m_Velocity = Vector3.zero;
            }
        }
    }
}
