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
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool updateRotation { get; set; } = true;
        public int areaMask { get; set; } = NavMesh.AllAreas;

        // Runtime path state, not copied by Instantiate.
        [NonSerialized] private bool pathSet;
        [NonSerialized] private Vector3 destinationPoint;
        [NonSerialized] private Vector3 moveVelocity;
        [NonSerialized] private bool stopped;

        public Vector3 velocity { get => moveVelocity; set => moveVelocity = value; }

        /// <summary>Where the path ends; without a path, the agent's own position.</summary>
        public Vector3 destination
        {
            get => pathSet ? destinationPoint : transform.position;
            set => SetDestination(value);
        }

        /// <summary>Distance left along the path; 0 without a path (and after arriving).</summary>
        public float remainingDistance => pathSet ? Vector3.Distance(transform.position, destinationPoint) : 0f;

        public bool isOnNavMesh => isActiveAndEnabled && NavMesh.IsOnMesh(transform.position, HeightTolerance);

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (pathSet)
                {
                    p.corners = new[] { transform.position, destinationPoint };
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
            destinationPoint = p;
            pathSet = true;
            return true;
        }

        public void ResetPath()
        {
            pathSet = false;
            moveVelocity = Vector3.zero;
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
            if (!pathSet || stopped || dt <= 0f)
            {
                moveVelocity = Vector3.zero;
                return;
            }
            Vector3 pos = transform.position;
            float stop = MathF.Max(0f, stoppingDistance);
            float dist = Vector3.Distance(pos, destinationPoint);
            if (dist <= stop + 1e-3f)
            {
                ResetPath();
                return;
            }
            Vector3 next = pos + (destinationPoint - pos) / dist * MathF.Min(speed * dt, dist - stop);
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
            moveVelocity = moved / dt;
            if (Vector3.Distance(next, destinationPoint) <= stop + 1e-3f)
            {
                ResetPath();
            }
        }
    }
}
