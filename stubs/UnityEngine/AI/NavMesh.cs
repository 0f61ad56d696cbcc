// Stand-in for the Unity engine's NavMesh, NavMeshPath, NavMeshHit and NavMeshPathStatus (UnityEngine.AI): the whole world counts as walkable, paths are straight lines.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];

        public NavMeshPath()
        {
            status = NavMeshPathStatus.PathInvalid;
        }

        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
        }

        public NavMeshPathStatus status { get; internal set; }

        internal void EngineSetStraight(Vector3 from, Vector3 to)
        {
            m_Corners = new[] { from, to };
            status = NavMeshPathStatus.PathComplete;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public int mask { get; set; }

        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // A straight path of two corners, complete.
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            if (path == null)
            {
                throw new System.ArgumentNullException("path");
            }
            path.EngineSetStraight(sourcePosition, targetPosition);
            return true;
        }

        // The given point is on the mesh.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // The point always counts as hit, whatever maxDistance and areaMask are, unlike Unity,
            // which returns false when no mesh lies in range.
            NavMeshHit h = new NavMeshHit();
            h.position = sourcePosition;
            h.normal = Vector3.up;
            h.distance = 0f;
            h.mask = areaMask;
            h.hit = true;
            hit = h;
            return true;
        }
    }
}
