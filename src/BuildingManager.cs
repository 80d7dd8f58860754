/*
 * Keeps the lists of buildings and settlements and runs the placement of new buildings.
 * SpawnBlueprintBuilding checks that the chosen entry in buildings is affordable and creates its
 * prefab with the visuals hidden; while those visuals stay hidden the object counts as a
 * blueprint, which Update moves to the point under the mouse. A left click on an allowed spot
 * deducts the costs and shows the visuals, handing the site over to builders; Escape discards it
 * and R turns it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Windows;
using UnityEngine.InputSystem;

public class BuildingManager : ZSerializer.PersistentMonoBehaviour
{
    [System.Serializable]
    public struct Buildings
    {
        public int woodCost;
        public int foodCost;
        public int stoneCost;
        public GameObject building;
    }

    [HideInInspector]
    public List<GameObject> buildingsList = new List<GameObject>();
    public List<GameObject> settlements = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> EnemySettlement = new List<GameObject>();
    private GameObject blueprintBuildingInstance;
    private int blueprintInstanceID;
    private GameObject blueprintBuildingVisuals;
    private ResourceManager resourceManager;
    private UiManager uiManager;
    private int buildingId;
    public List<Buildings> buildings;
    private Keyboard keyboard;

    void Awake()
    {
        keyboard = Keyboard.current;
        resourceManager = GetComponent<ResourceManager>();
        uiManager = GetComponent<UiManager>();
    }

    public override void OnPostLoad()
    {
        keyboard = Keyboard.current;
        resourceManager = GetComponent<ResourceManager>();
        uiManager = GetComponent<UiManager>();
    }

    /// <summary>
    /// Skips duplicates, so each enemy settlement is listed once.
    /// </summary>
    public void AddEnemySettlementToList(GameObject enemySettlement)
    {
        if (!EnemySettlement.Contains(enemySettlement))
        {
            EnemySettlement.Add(enemySettlement);
        }
    }

    /// <summary>
    /// List.Remove drops only the first match, so an object added twice to settlements or
    /// buildingsList stays in it once.
    /// </summary>
    public void RemoveFromAllLists(GameObject gameObject)
    {
        if (EnemySettlement.Contains(gameObject))
        {
            EnemySettlement.Remove(gameObject);
        }
        if (settlements.Contains(gameObject))
        {
            settlements.Remove(gameObject);
        }
        if (buildingsList.Contains(gameObject))
        {
            buildingsList.Remove(gameObject);
        }
    }

    public void SpawnBlueprintBuilding(int buildingID)
    {
        // Resources are only checked here; they are deducted later, at placement, using the costs
        // stored under buildingId.
        if (resourceManager.resourceCount[ResourceManager.eResources.wood] >= buildings[buildingID].woodCost && resourceManager.resourceCount[ResourceManager.eResources.food] >= buildings[buildingID].foodCost && resourceManager.resourceCount[ResourceManager.eResources.stone] >= buildings[buildingID].stoneCost)
        {
            buildingId = buildingID;
            // A blueprint still being placed is replaced by the new one.
            if (blueprintBuildingInstance != null && blueprintBuildingVisuals.activeSelf == false)
            {
                Destroy(blueprintBuildingInstance);
            }
            blueprintBuildingInstance = Instantiate(buildings[buildingID].building);
            // Read right after Instantiate, before the new object's Start runs, so this is the
            // Visuals value stored in the prefab.
            blueprintBuildingVisuals = blueprintBuildingInstance.GetComponent<BuildingProgress>().Visuals;
            blueprintBuildingVisuals.SetActive(false);
            blueprintInstanceID = buildingID;
            uiManager.ShowBuildingScreen();
        }
        else
        {
            Debug.Log("Not enough resources");            
        }
    }

    private void Update()
    {
        if (blueprintBuildingInstance != null && blueprintBuildingVisuals.activeSelf == false)
        {
            // The button is checked as held, not just pressed, so holding it places the blueprint
            // on the first allowed frame.
            if (UnityEngine.Input.GetMouseButton(0) && blueprintBuildingInstance.GetComponent<BuildingProgress>().GetIsAllowedToBuild())
            {
                resourceManager.resourceCount[ResourceManager.eResources.wood] -= buildings[buildingId].woodCost;
                resourceManager.resourceCount[ResourceManager.eResources.food] -= buildings[buildingId].foodCost;
                resourceManager.resourceCount[ResourceManager.eResources.stone] -= buildings[buildingId].stoneCost;
                blueprintBuildingVisuals.SetActive(true);
            }
            else
            {
                if (blueprintBuildingVisuals.activeSelf == false)
                {
                    RaycastHit hit;
                    Ray mouseRay = Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
                    // Only layer 7 is hit, up to 50000 units; if the mouse points elsewhere, the
                    // blueprint stays where it was.
                    if (Physics.Raycast(mouseRay, out hit, 50000f, 1 << 7))
                    {
                        blueprintBuildingInstance.transform.position = hit.point;
                        blueprintBuildingInstance.GetComponent<BuildingProgress>().UpdateYPosition();
                    }

                    if (keyboard.escapeKey.wasPressedThisFrame)
                    {
                        // Nothing has been deducted yet, so cancelling costs no resources.
                        Destroy(blueprintBuildingInstance);
                    }

                    if (keyboard.rKey.wasPressedThisFrame)
                    {
                        blueprintBuildingInstance.GetComponent<BuildingProgress>().RotateBPVisuals();
                    }
                }
               
            }
        }
    }
}
