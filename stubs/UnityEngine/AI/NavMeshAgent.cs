// Stand-in for the Unity engine's NavMeshAgent (UnityEngine.AI): keeps what the game sets and walks its transform straight to the destination at `speed` each frame.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        LowQualityObstacleAvoidance = 1,
        MedQualityObstacleAvoidance = 2,
        GoodQualityObstacleAvoidance = 3,
        HighQualityObstacleAvoidance = 4
    }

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

        public float acceleration { get; set; } = 8f;

        public float stoppingDistance { get; set; }

        public bool autoBraking { get; set; } = true;

        public bool autoRepath { get; set; } = true;

        public bool autoTraverseOffMeshLink { get; set; } = true;

        public bool updatePosition { get; set; } = true;

        public bool updateRotation { get; set; } = true;

        public bool updateUpAxis { get; set; } = true;

        public float baseOffset { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public int areaMask { get; set; } = NavMesh.AllAreas;

        public int agentTypeID { get; set; }

        public int avoidancePriority { get; set; } = 50;

        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

        public bool isStopped { get; set; }

        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }

        public bool hasPath
        {
            get { return m_HasPath; }
        }

        public bool pathPending
        {
            get { return false; }
        }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public bool isOnOffMeshLink
        {
            get { return false; }
        }

        public bool isPathStale
        {
            get { return false; }
        }

        public NavMeshPathStatus pathStatus
        {
            get { return m_HasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid; }
        }

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (m_HasPath)
                {
                    p.EngineSetStraight(transform.position, m_Destination);
                }
                return p;
            }
            set { SetPath(value); }
        }

        public float remainingDistance
        {
            get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; }
        }

        public Vector3 steeringTarget
        {
            get { return m_HasPath ? m_Destination : transform.position; }
        }

        public Vector3 nextPosition
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!m_HasPath || isStopped)
                {
                    return Vector3.zero;
                }
                Vector3 d = m_Destination - transform.position;
                return d.magnitude > stoppingDistance ? d.normalized * speed : Vector3.zero;
            }
        }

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

        public bool SetPath(NavMeshPath path)
        {
            if (path == null || path.m_Corners.Length == 0)
            {
                ResetPath();
                return false;
            }
            return SetDestination(path.m_Corners[path.m_Corners.Length - 1]);
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        // Moves the agent to the position; the current path is dropped.
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_HasPath = false;
            m_Velocity = Vector3.zero;
            return true;
        }

        public void Move(Vector3 offset)
        {
            transform.position = transform.position + offset;
        }

        public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit)
        {
            return NavMesh.SamplePosition(transform.position, out hit, maxDistance, areaMask);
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
