// Stand-in for Unity's navigation (UnityEngine.AI: NavMeshAgent, NavMeshPath, NavMeshPathStatus).
// Written from Unity's documented behaviour; nothing here is Unity's code. No navigation mesh is built:
// every path is the straight line from the agent to its target and is always complete. Each frame, after
// Update (StandIn.Host.OnAfterUpdate), an enabled agent on an active object moves straight toward its
// destination at its speed, turns toward its motion when updateRotation is set, and stops once it is within
// stoppingDistance (then hasPath is false and velocity is zero). remainingDistance is the straight distance.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public sealed class NavMeshPath
    {
        internal Vector3[] cornerList = new Vector3[0];
        internal NavMeshPathStatus pathStatus = NavMeshPathStatus.PathInvalid;

        public NavMeshPath() { }
        public NavMeshPathStatus status { get { return pathStatus; } }
    }

    public class NavMeshAgent : Behaviour
    {
        float m_Speed = 3.5f, m_AngularSpeed = 120f, m_StoppingDistance;
        bool m_UpdateRotation = true, m_IsStopped;
        Vector3 m_Destination;
        bool m_HasDestination, m_HasPath;
        NavMeshPathStatus m_PathStatus = NavMeshPathStatus.PathComplete;
        Vector3 m_Velocity;

        static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();

        static NavMeshAgent()
        {
            Host.OnReset += () => agents.Clear();
            Host.OnAfterUpdate += Tick;
        }

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
        public bool hasPath { get { return m_HasPath; } }
        /// <summary>Paths are worked out at once here, so none is ever pending.</summary>
        public bool pathPending { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return m_PathStatus; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        /// <summary>Straight distance to the destination (0 when none was set).</summary>
        public float remainingDistance
        {
            get { return m_HasDestination ? Vector3.Distance(transform.position, m_Destination) : 0f; }
        }

        bool Active { get { return !destroyed && enabled && gameObject != null && gameObject.Live; } }

        public bool SetDestination(Vector3 target)
        {
            if (!Active)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasDestination = true;
            m_HasPath = true;
            m_PathStatus = NavMeshPathStatus.PathComplete;
            return true;
        }

        /// <summary>Fills path with the straight line to targetPosition; the agent does not move.</summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (path == null) return false;
            if (!Active)
            {
                Debug.LogError("\"CalculatePath\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            path.cornerList = new[] { transform.position, targetPosition };
            path.pathStatus = NavMeshPathStatus.PathComplete;
            return true;
        }

        /// <summary>Follows the path to its last corner; an empty or invalid path clears the agent's path.</summary>
        public bool SetPath(NavMeshPath path)
        {
            if (!Active)
            {
                Debug.LogError("\"SetPath\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            if (path == null || path.cornerList.Length == 0 || path.pathStatus == NavMeshPathStatus.PathInvalid)
            {
                ResetPath();
                return false;
            }
            m_Destination = path.cornerList[path.cornerList.Length - 1];
            m_HasDestination = true;
            m_HasPath = true;
            m_PathStatus = path.pathStatus;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        internal override void OnAdded() { Register(this); }
        internal override void OnCloned(Component source)
        {
            m_HasPath = false; m_HasDestination = false; m_Velocity = Vector3.zero;
            Register(this);
        }
        internal override void OnEnabledChanged() { if (!enabled) ResetPath(); }

        static void Register(NavMeshAgent a) { if (!agents.Contains(a)) agents.Add(a); }

        static void Tick(float dt)
        {
            agents.RemoveAll(a => a.destroyed);
            foreach (NavMeshAgent a in agents.ToArray()) a.Step(dt);
        }

        void Step(float dt)
        {
            if (destroyed) return;
            if (!Active) { m_HasPath = false; m_Velocity = Vector3.zero; return; }
            if (!m_HasPath || m_IsStopped) { m_Velocity = Vector3.zero; return; }
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= m_StoppingDistance + 1e-4f) { Arrive(); return; }
            // The last step ends just inside stoppingDistance ("stop within this distance"), not a rounding error outside it.
            float step = Mathf.Min(m_Speed * dt, Mathf.Min(dist, dist - m_StoppingDistance + 1e-4f));
            if (step <= 0f || dt <= 0f) { m_Velocity = Vector3.zero; return; }
            Vector3 dir = to / dist;
            transform.position = pos + dir * step;
            m_Velocity = dir * (step / dt);
            if (m_UpdateRotation)
            {
                Vector3 flat = new Vector3(dir.x, 0f, dir.z);
                if (flat.sqrMagnitude > 1e-8f)
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), m_AngularSpeed * dt);
            }
            if (dist - step <= m_StoppingDistance + 1e-4f) m_HasPath = false;
        }

        void Arrive()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }
    }
}
