using System.Collections.Generic;
using UnityEngine;
using ZSerializer;

/// <summary>
/// Holds the unit prefabs this building can train and the point where they appear.
/// </summary>
public class TrainingBuilding : PersistentMonoBehaviour
{
    // A list of game objects linked to units for this particular building.
    [SerializeField] private List<GameObject> units;
    // The game object that units generated will spawn at
    [SerializeField] private GameObject spawnZone;

    // Lazy instantiation method, assigns important game objects and values
    private void AssignValues()
    {
        // Assigns the spawnZone game object
        spawnZone = this.transform.GetChild(3).gameObject;
    }
    // Returns a game object from the units list at the indicated index
    public GameObject GetUnit(int index)
    {
        // The index comes from UI buttons and must be within the units list.
        return units[index];
    }
    // Returns the spawn zone game object
    public GameObject GetSpawnZone()
    {
        // Checks to see if the spawn zone game object is set to null
        if(spawnZone == null)
        {
            // If it is null, the method will run the lazy instantiation method
            AssignValues();
        }
        // If no spawn zone is assigned, the fourth child of this transform is used, so child order
        // in the prefab matters.
        return spawnZone;
    }
}
