// Stand-in for Unity's navigation: NavMesh, NavMeshAgent, NavMeshHit, NavMeshObstacle (engine stand-in).
// There is no baked mesh: the whole world is one open walkable surface with no edges, and agents move straight to their destination.
namespace UnityEngine
{
    public enum NavMeshPathStatus { PathComplete = 0 }

    public enum ObstacleAvoidanceType { LowQualityObstacleAvoidance = 1, HighQualityObstacleAvoidance = 4 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Every point is on the surface: the nearest surface point is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored here, while Unity returns false when no mesh
            // point lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f };
            return true;
        }

        // The open surface has no edges.
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, distance = float.PositiveInfinity };
            return false;
        }

        public static int GetNavMeshLayerFromName(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "Not Walkable": return 1;
                case "Jump": return 2;
                default: return -1;
            }
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }

    // Moves in a straight line toward its destination at `speed` each frame.
    public class NavMeshAgent : Behaviour
    {
        private Vector3 m_simPosition, m_destination;
        private bool m_placed, m_stopped;

        public float speed { get; set; } = 3.5f;
        /// <summary>
        /// Update below does not use acceleration, angularSpeed, radius, height or the avoidance
        /// settings, which Unity's agent applies to its movement.
        /// </summary>
        public float acceleration { get; set; } = 8f;
        public float angularSpeed { get; set; } = 120f;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool hasPath { get; private set; }
        /// <summary>
        /// This stub never reports a pending path, while Unity's pathPending can stay true for
        /// frames after a new destination is set.
        /// </summary>
        public bool pathPending => false;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;

        // The agent's own position; the transform follows it while updatePosition is on.
        public Vector3 nextPosition
        {
            get { Sync(); return m_simPosition; }
            set { m_simPosition = value; m_placed = true; }
        }

        public Vector3 destination
        {
            get { Sync(); return hasPath ? m_destination : m_simPosition; }
            set => SetDestination(value);
        }

        public float remainingDistance => hasPath ? Vector3.Distance(nextPosition, m_destination) : 0f;

        private void Sync()
        {
            if (!m_placed || updatePosition) { m_simPosition = transform.position; m_placed = true; }
        }

        public bool SetDestination(Vector3 target)
        {
            Sync();
            m_destination = target;
            hasPath = true;
            m_stopped = false;
            return true;
        }

        public void Stop() => Stop(false);

        /// <summary>
        /// This stub ignores stopUpdates, while Unity's Stop(true) also halts position and rotation
        /// updates.
        /// </summary>
        public void Stop(bool stopUpdates) => m_stopped = true;

        public void Resume() => m_stopped = false;

        public void ResetPath()
        {
            hasPath = false;
        }

        public bool Warp(Vector3 newPosition)
        {
            m_simPosition = newPosition;
            m_placed = true;
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void Move(Vector3 offset)
        {
            Sync();
            m_simPosition += offset;
            if (updatePosition) transform.position = m_simPosition;
        }

        public bool FindClosestEdge(out NavMeshHit hit) => NavMesh.FindClosestEdge(nextPosition, out hit, NavMesh.AllAreas);

        private void Update()
        {
            Sync();
            if (!hasPath || m_stopped) return;
            Vector3 to = m_destination - m_simPosition;
            float step = speed * Time.deltaTime;
            if (to.magnitude <= step)
            {
                m_simPosition = m_destination;
                hasPath = false;
            }
            else m_simPosition += to.normalized * step;
            if (updatePosition) transform.position = m_simPosition;
            var flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
