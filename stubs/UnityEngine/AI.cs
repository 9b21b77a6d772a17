// Stand-in for Unity's navigation: an agent walks straight to its destination at its speed, with no
// navigation mesh; obstacles only keep their enabled flag. Not Unity's code.
namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance,
        LowQualityObstacleAvoidance,
        MedQualityObstacleAvoidance,
        GoodQualityObstacleAvoidance,
        HighQualityObstacleAvoidance
    }

    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool updateRotation = true;
        public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        private Vector3? _destination;

        public Vector3 velocity { get; private set; }

        /// <summary>Refused, as in Unity, while the agent is disabled.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            _destination = target;
            return true;
        }

        /// <summary>A disabled agent drops its path.</summary>
        internal override void OnEnabledChanged()
        {
            _destination = null;
            velocity = Vector3.zero;
        }

        private void Update()
        {
            if (_destination == null)
                return;
            var offset = _destination.Value - transform.position;
            var step = speed * Time.deltaTime;
            if (offset.magnitude <= step)
            {
                transform.position = _destination.Value;
                velocity = Vector3.zero;
                _destination = null;
                return;
            }
            velocity = offset / offset.magnitude * speed;
            transform.position += velocity * Time.deltaTime;
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
    }
}
