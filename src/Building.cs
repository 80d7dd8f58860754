/*
 * Adds its game object to the scene's BuildingManager building list on Awake.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    private BuildingManager buildingManager;
    void Awake()
    {
        buildingManager = FindObjectOfType<BuildingManager>();
        buildingManager.buildingsList.Add(gameObject);
    }
}
