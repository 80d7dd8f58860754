/*
 * On Awake, adds its game object to UnitManager's unit list, skipping duplicates.
 */
using UnityEngine;
using ZSerializer;

public class Infantry : PersistentMonoBehaviour
{
    private UnitManager unitManager;
    void Awake()
    {
        unitManager = FindObjectOfType<UnitManager>();
        unitManager.AddInfantryToLists(gameObject);
    }
}
