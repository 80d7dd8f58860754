/*
 * Drives the NavMeshAgent toward a target object. Each frame the destination is set to the
 * target's current position, so a moving target is followed, and the run animation is played or
 * stopped by the remaining distance. SetTarget(null) also clears the agent's path, while
 * SetTargetWithoutResetting keeps the current path going. SetDestination sends the agent to a
 * fixed point without a target. An agent that is off the NavMesh is snapped to a Walkable point
 * within 10 units.
 */
using ZSerializer;
using UnityEngine;
using UnityEngine.AI;

public class Movement : PersistentMonoBehaviour
{
    [SerializeField] private GameObject target;
    public NavMeshAgent agent;
    [SerializeField] private HumanAnimation humanAnimation;

    private void Start()
    {
        AssignValues();
    }

    public override void OnPostLoad()
    {
        AssignValues();
    }

    private void AssignValues()
    {
        humanAnimation = GetComponent<HumanAnimation>();
        agent = GetComponent<NavMeshAgent>();
    }

    public void SetTarget(GameObject newTarget)
    {
        target = newTarget;

        // A null target stops the agent by dropping its path.
        if(target == null)
        {
            if(GetComponent<Unit>() != null)
            {
                Debug.Log("Path reset");
            }
            agent.ResetPath();
        }
    }

    /// <summary>
    /// Unlike SetTarget, null here leaves the current destination in place.
    /// </summary>
    public void SetTargetWithoutResetting(GameObject newTarget)
    {
        target = newTarget;
    }

    public void SetDestination(Vector3 position)
    {
        Debug.Log("new destination:  " + position);
        if (agent != null)
        {
            agent.destination = position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (agent == null)
        {
            AssignValues();
        }

        if(GetComponent<Unit>() != null)
        {
            Debug.LogWarning(agent.path.ToString());
        }

        if (!agent.isOnNavMesh)
        {
            // Moves the transform, not the agent, to the sampled point. If nothing is found within
            // 10 units, the object stays off the mesh.
            if (NavMesh.SamplePosition(transform.position, out NavMeshHit navHit, 10, 1 << NavMesh.GetAreaFromName("Walkable")))
            {
                transform.position = navHit.position;
            }
        }

        if (agent.isOnNavMesh)
        {
            if (target != null)
            {
                SetDestination(target.transform.position);
            }

            if (humanAnimation != null)
            {
                if (agent == null)
                {
                    AssignValues();
                }

                if (agent != null)
                {
                    // More than one unit left counts as running.
                    if (agent.remainingDistance > 1)
                    {
                        humanAnimation.PlayRunAnimation();
                    }
                    else
                    {
                        humanAnimation.StopRunAnimation();
                    }
                }
            }
        }
    }
}
