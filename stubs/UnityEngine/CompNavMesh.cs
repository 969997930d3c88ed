// Stand-in for the Unity engine's NavMeshAgent (UnityEngine.AI): keeps the destination and walks straight to it, no path-finding.
namespace UnityEngine.AI
{
    /// <summary>Each frame, unless stopped, moves straight toward the destination at speed until it arrives.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        bool hasPath;
        Vector3 target;

        public Vector3 destination { get => target; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (!hasPath || isStopped) return;
            var to = target - transform.position;
            float step = speed * Time.deltaTime;
            if (to.magnitude <= step) { transform.position = target; hasPath = false; }
            else transform.position += to.normalized * step;
        }
    }
}
