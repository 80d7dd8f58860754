using UnityEngine;

/// <summary>
/// Sits on the level demo's level parent; before a level is saved, ResetNodes brings every body in
/// the level to rest, so a loaded level starts still instead of carrying on a throw or a drag.
/// </summary>
public class NodeSpawner : MonoBehaviour
{
    public void ResetNodes()
    {
        foreach (Rigidbody node in GetComponentsInChildren<Rigidbody>(true))
        {
            node.velocity = Vector3.zero;
            node.angularVelocity = Vector3.zero;
        }
    }
}
