using System.Collections.Generic;
using UnityEngine;
using ZSerializer;

/// <summary>
/// Keeps the scene's lists of units, boats and enemies, and spawns trained units.
/// </summary>
public class UnitManager : PersistentMonoBehaviour
{
    // A list of Game Objects that are considered a unit
    [HideInInspector] public List<GameObject> Units = new List<GameObject>();
    // A list of Game Objects that are considered a boat
    [HideInInspector] public List<GameObject> Boats = new List<GameObject>();
    // A list of Game Objects that are considered enemies
    [HideInInspector] public List<GameObject> Enemies = new List<GameObject>();
    // A reference to the SelectionManager component
    private SelectionManager selectionManager;

    /// <summary>
    /// Per-unit cost entry for training; costs are plain integers and are not checked in this
    /// class.
    /// </summary>
    [System.Serializable]
    public struct TrainableUnits
    {
        public int woodCost;
        public int foodCost;
        public int stoneCost;
        public GameObject unit;
    }
    public List<TrainableUnits> units;

    /// <summary>
    /// SelectionManager must be on the same GameObject, because RemoveFromAllLists uses it.
    /// </summary>
    private void Start()
    {
        // Gets a reference to the SelectionManager component
        selectionManager = GetComponent<SelectionManager>();
    }

    /// <summary>
    /// The reference is re-fetched after a load because it is not serialized.
    /// </summary>
    public override void OnPostLoad()
    {
        // Gets a reference to the SelectionManager component
        selectionManager = GetComponent<SelectionManager>();
    }
    // Adds a unit to its respective unit list with methods detailed below
    public void AddUnitToList(GameObject unit)
    {
        // Adds with no duplicate check, unlike AddInfantryToLists.
        Units.Add(unit);
    }
    /// <summary>
    /// A boat goes in both Boats and Units, so code that walks Units also sees boats.
    /// </summary>
    public void AddBoatToLists(GameObject boat)
    {
        Boats.Add(boat);
        Units.Add(boat);
    }
    public void AddInfantryToLists(GameObject unit)
    {
        // Guards against double registration, for example when Awake runs again after a save is
        // restored.
        if (!Units.Contains(unit))
        {
            Units.Add(unit);
        }
    }
    /// <summary>
    /// Adds to Enemies only; enemies are never added to Units.
    /// </summary>
    public void AddEnemyToLists(GameObject enemy)
    {
        Enemies.Add(enemy);
    }
    // Remove a unit from any list it is present in
    public void RemoveFromAllLists(GameObject gameObject)
    {
        // Checks every list, since one object can be in several, such as a boat in both Units and
        // Boats.
        if (Enemies.Contains(gameObject))
        {
            Enemies.Remove(gameObject);
        }
        if (Units.Contains(gameObject))
        {
            Units.Remove(gameObject);
        }
        if (Boats.Contains(gameObject))
        {
            Boats.Remove(gameObject);
        }
        // Removes the target if it is highlighted on a game object in SelectionManager
        selectionManager.RemoveFromSelection(gameObject);
    }

    /// <summary>
    /// handles the spawning in of selected units at the building's spawn zone that is instantiated. 
    /// </summary>
    public GameObject SpawnUnit(GameObject unit, Vector3 position)
    {
        // The z offset is mirrored by the sign of the spawn point, so units appear on the side
        // facing z = 0.
        float zAxisMultiplier;
        // The position goes 5 to 10 units toward the origin on z and within ±5 on x. For spawn z =
        // 20, the result is z in 10 to 15; for z = -20, it is -15 to -10.
        if (position.z > 0)
        {
            // Zero counts as negative, so a spawn point at z = 0 places units at positive z.
            zAxisMultiplier = 1;
        }
        else
        {
            // Negative z flips the offset so units appear at larger z.
            zAxisMultiplier = -1;
        }
        // Generates a random position relative to the buildings and then adds the position to a Vector3 which will be used to Instantiate the unit
        Vector3 unitPosition = new Vector3((Random.Range(position.x - 5, position.x + 5)), position.y, (Random.Range(position.z - (5 * zAxisMultiplier), position.z - (10 * zAxisMultiplier))));
        // Checks to see if the position returned to see if it returned a NavMesh position, or is close to one
        if (UnityEngine.AI.NavMesh.SamplePosition(unitPosition, out UnityEngine.AI.NavMeshHit hit, 5f, 1 << UnityEngine.AI.NavMesh.GetAreaFromName("Walkable")))
        {
            // Returns the game object generated from Instantiate
            return Instantiate(unit, hit.position, Quaternion.identity);
        }
        else
        {
            // Logs an error message if the building was not near a NavMesh
            Debug.LogError("Couldn't spawn unit");
            // Returns null when no Walkable NavMesh lies within 5 of the random point, so callers
            // must handle null.
            return null;
        }
    }
}
