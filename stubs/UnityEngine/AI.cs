// Stand-in for Unity's navigation agent (UnityEngine.AI.NavMeshAgent), written for this project's
// scripts: not Unity's code. No navigation mesh: the agent walks a straight line to its destination
// at its speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour, ISimulated
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        Vector3 m_destination;
        bool m_hasPath;

        public Vector3 velocity { get; set; }

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            m_hasPath = true;
            return true;
        }

        void ISimulated.Simulate(float deltaTime)
        {
            if (!m_hasPath) { velocity = Vector3.zero; return; }
            Vector3 to = m_destination - transform.position;
            float step = speed * deltaTime;
            if (to.magnitude <= System.Math.Max(step, stoppingDistance))
            {
                if (to.magnitude > stoppingDistance) transform.position = m_destination;
                m_hasPath = false;
                velocity = Vector3.zero;
                return;
            }
            velocity = to.normalized * speed;
            transform.position = transform.position + velocity * deltaTime;
            transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
        }
    }
}
