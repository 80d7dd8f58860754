/*
 * Makes an object wander. Whenever its NavMeshAgent is within its stopping distance plus 2 of the
 * destination, it picks a random Walkable point within range and heads there. This runs only on
 * objects that also have an Attack component. centrePoint is the object's own transform, so the
 * wander centre moves with it.
 */
using ZSerializer;
using UnityEngine;
using UnityEngine.AI;

public class RandomMovement : PersistentMonoBehaviour
{
    private NavMeshAgent agent;
    [SerializeField] private float range;
    private Transform centrePoint;

    private void Start()
    {
        centrePoint = transform;
        agent = GetComponent<NavMeshAgent>();
    }

    public override void OnPostLoad()
    {
        centrePoint = transform;
        agent = GetComponent<NavMeshAgent>();
    }

    private void Update()
    {
        if(GetComponent<Attack>() != null)
        {
            // Checked every frame, so a new point is chosen as soon as the agent gets close.
            if (agent.remainingDistance <= agent.stoppingDistance + 2)
            {
                if (RandomPoint(centrePoint.position, range, out Vector3 point))
                {
                    Debug.DrawRay(point, Vector3.up, Color.blue, 1.0f);
                    agent.SetDestination(point);
                }
            }
        }
    }

    bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        // Takes a random point inside a sphere of the given radius and accepts it only if the
        // NavMesh is within 1 unit. On a miss the next frame tries again.
        if (NavMesh.SamplePosition(center + Random.insideUnitSphere * range, out NavMeshHit navHit, 1, 1 << NavMesh.GetAreaFromName("Walkable")))
        {
            result = navHit.position;
            return true;
        }
        result = Vector3.zero;
        return false;
    }
}
