// Stand-in for UnityEngine.AI.NavMeshAgent: no navigation mesh; each frame the agent walks straight toward its destination
// at its speed (scaled time) until within its stopping distance.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool hasPath { get; private set; }
        public float remainingDistance { get; private set; }
        public Vector3 velocity { get; private set; }

        // The path is known at once.
        public bool pathPending
        {
            get { return false; }
        }

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            hasPath = true;
            // This is the straight-line distance, not Unity's length along the path.
            remainingDistance = Vector3.Distance(transform.position, target);
            return true;
        }

        private void Awake()
        {
            EngineHost.OnFrame += Move;
        }

        private void OnDestroy()
        {
            EngineHost.OnFrame -= Move;
        }

        private void Move()
        {
            velocity = Vector3.zero;
            if (!hasPath || !isActiveAndEnabled || Time.deltaTime <= 0f)
            {
                return;
            }
            Vector3 from = transform.position;
            if (Vector3.Distance(from, _destination) <= stoppingDistance)
            {
                return;
            }
            // Moves at full speed at once, unlike Unity's agent, which accelerates and brakes
            // toward the stop.
            Vector3 to = Vector3.MoveTowards(from, _destination, speed * Time.deltaTime);
            transform.position = to;
            velocity = (to - from) / Time.deltaTime;
            remainingDistance = Vector3.Distance(to, _destination);
        }
    }
}
