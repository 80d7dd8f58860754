using UnityEngine;
using UnityEngine.AI;
using ZSerializer;

/// <summary>
/// A player unit; it derives from PersistentMonoBehaviour, so it takes part in ZSerializer saves.
/// </summary>
public class Unit : PersistentMonoBehaviour
{
    // Brings a garrisoned unit back out onto walkable ground near where it went in
    public void ExitGarrison()
    {
        if (NavMesh.SamplePosition(transform.position, out NavMeshHit hit, 100f, 1 << NavMesh.GetAreaFromName("Walkable")))
        {
            transform.position = hit.position;
        }
        GetComponent<Garrison>().SetTarget(null);
        gameObject.SetActive(true);
    }
}
