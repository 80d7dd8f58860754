// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): walks its transform in a straight line
// toward the destination (projected onto the walkable rectangles) at `speed`, kept on walkable
// ground, facing the way it moves, and stops at stoppingDistance.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        /// <summary>How far above or below a walkable rectangle the agent still counts as on it.</summary>
        internal const float HeightTolerance = 0.5f;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool autoBraking { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public int areaMask { get; set; } = NavMesh.AllAreas;

        // Runtime path state, not copied by Instantiate.
        [NonSerialized] private bool m_HasPath;
        [NonSerialized] private Vector3 m_Destination;
        [NonSerialized] private Vector3 m_Velocity;
        [NonSerialized] private bool m_IsStopped;

        public bool hasPath => m_HasPath;
        public bool pathPending => false;
        public bool isStopped { get => m_IsStopped; set => m_IsStopped = value; }
        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }

        /// <summary>Where the path ends; without a path, the agent's own position.</summary>
        public Vector3 destination
        {
            get => m_HasPath ? m_Destination : transform.position;
            set => SetDestination(value);
        }

        /// <summary>Distance left along the path; 0 without a path (and after arriving).</summary>
        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        public bool isOnNavMesh => isActiveAndEnabled && NavMesh.IsOnMesh(transform.position, HeightTolerance);

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (m_HasPath)
                {
                    p.corners = new[] { transform.position, m_Destination };
                    p.status = NavMeshPathStatus.PathComplete;
                }
                return p;
            }
        }

        /// <summary>A path to the walkable point nearest target; false when the agent is off the navmesh.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh || !NavMesh.Nearest(target, out Vector3 p))
            {
                return false;
            }
            m_Destination = p;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        /// <summary>Moves the agent to the walkable point nearest newPosition, dropping its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            if (!NavMesh.Nearest(newPosition, out Vector3 p))
            {
                return false;
            }
            transform.position = p;
            ResetPath();
            return true;
        }

        /// <summary>Moves every enabled agent on an active object that has a path (called by the loop).</summary>
        internal static void StepAll(float dt)
        {
            foreach (NavMeshAgent agent in Engine.ActiveComponents<NavMeshAgent>())
            {
                if (agent != null && agent.enabled)
                {
                    agent.Step(dt);
                }
            }
        }

        private void Step(float dt)
        {
            if (!m_HasPath || m_IsStopped || dt <= 0f)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            Vector3 pos = transform.position;
            float stop = MathF.Max(0f, stoppingDistance);
            float dist = Vector3.Distance(pos, m_Destination);
            if (dist <= stop + 1e-3f)
            {
                ResetPath();
                return;
            }
            Vector3 next = pos + (m_Destination - pos) / dist * MathF.Min(speed * dt, dist - stop);
            if (NavMesh.Nearest(next, out Vector3 ground))
            {
                next = ground;
            }
            Vector3 moved = next - pos;
            if (moved.sqrMagnitude < 1e-12f)
            {
                // Cannot get any closer over walkable ground.
                ResetPath();
                return;
            }
            Vector3 flat = new Vector3(moved.x, 0f, moved.z);
            if (updateRotation && flat.sqrMagnitude > 1e-10f)
            {
                transform.rotation = Quaternion.LookRotation(flat.normalized);
            }
            transform.position = next;
            m_Velocity = moved / dt;
            if (Vector3.Distance(next, m_Destination) <= stop + 1e-3f)
            {
                ResetPath();
            }
        }
    }
}
