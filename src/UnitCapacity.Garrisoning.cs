using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using ZSerializer;

/// <summary>
/// Lets a building hold units up to maxCapacity by deactivating them, and releases them onto the
/// NavMesh later.
/// </summary>
public partial class UnitCapacity : PersistentMonoBehaviour
{
    // The maximum capacity of units building can hold
    [SerializeField] private int maxCapacity;
    // A list of garrisoned units
    private List<GameObject> garrisonnedUnits = new List<GameObject>();
    // The size each garrisoned unit was taken in with
    private Dictionary<GameObject, int> garrisonnedSizes = new Dictionary<GameObject, int>();
    // The capacity used by the units in the garrisonnedUnits list
    private int capacity = 0;

    // Method to garrison units within the building
    public void GarrisonUnit(GameObject unit, int size)
    {
        // Checks to see if the current capacity plus the size parameter fits within the maximum capacity of the building
        if (capacity + size <= maxCapacity)
        {
            // If so then add the size parameter to the capacity total
            capacity += size;
            // Add the game object to the garrisoned units list
            garrisonnedUnits.Add(unit);
            garrisonnedSizes[unit] = size;
            // Deactivates the unit
            unit.SetActive(false);
        }
        // If the above is false, null the control variables the garrison script and the movement script
        else
        {
            // A refused unit has its targets cleared, so it stops trying to enter the building. It
            // must have Garrison and Movement components.
            unit.GetComponent<Garrison>().SetTarget(null);
            unit.GetComponent<Movement>().SetTarget(null);
        }
    }

    // A method to spawn the units back out of the building
    public void UnLoadUnits()
    {
        // Iterates through each unit in the garrisonned units list as an array
        foreach (var unit in garrisonnedUnits.ToArray())
        {
            // Logs the Walkable area index for every unit being unloaded.
            Debug.Log("area: " + NavMesh.GetAreaFromName("Walkable"));

            // Searches within 100 units for the Walkable area only; the mask is 1 shifted left by
            // the area index. Units with no hit stay garrisoned.
            NavMeshHit hit;
            // This runs the same sample a second time just to log it.
            Debug.Log(NavMesh.SamplePosition(transform.position, out hit, 100f, 1 << NavMesh.GetAreaFromName("Walkable")));
            // Checks to see if there is a navmesh close to this game object
            if (NavMesh.SamplePosition(transform.position, out hit, 100f, 1 << NavMesh.GetAreaFromName("Walkable")))
            {
                // Sets the unit game object's position to the navmesh position
                unit.transform.position = hit.position;
                // Nulls the movement target in unit's movement component
                unit.GetComponent<Movement>().SetTarget(null);
                // Nulls the garrison target in unit's garrison component
                unit.GetComponent<Garrison>().SetTarget(null);
                // Activates the unit game object
                unit.SetActive(true);
                // Removes the unit from the garrisonned units list
                garrisonnedUnits.Remove(unit);
                // Frees the room the unit took
                capacity -= garrisonnedSizes[unit];
                garrisonnedSizes.Remove(unit);
            }
        }
    }
}
