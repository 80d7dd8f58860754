using UnityEngine;

/// <summary>
/// Registers itself with UnitManager as both a boat and a unit when it wakes.
/// </summary>
public class Boat : MonoBehaviour
{
    private UnitManager unitManager;
    /// <summary>
    /// Runs in Awake, so a UnitManager must already exist in the scene when a boat is instantiated.
    /// </summary>
    void Awake()
    {
        unitManager = FindObjectOfType<UnitManager>();
        // Adds the current game object to the list in UnitManager
        unitManager.AddBoatToLists(gameObject);
    }
}
