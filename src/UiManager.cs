using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using ZSerializer;

/// <summary>
/// Maps UI types to panels, handles Escape to close menus, and unlocks the first item once power
/// passes 200.
/// </summary>
public class UiManager : PersistentMonoBehaviour
{
    // The building screen game object that exposes various building options for placement
    [SerializeField] private GameObject buildingScreen;
    // The keyboard object that can be used to detect the escapy key for input
    private Keyboard keyboard = Keyboard.current;
    // A Dictionary for various UI objects in the scene
    public Dictionary<eUITypes, GameObject> uiObjects = new Dictionary<eUITypes, GameObject>();
    // A reference to the UnlockItems component
    private UnlockItems unlockItems;
    // A reference to the UnitManager component
    private UnitManager unitManager;
    // A reference to the SelectionManager component
    private SelectionManager selectionManager;
    // A reference to the ResourceManager component;
    private ResourceManager resourceManager;
    // A list of Game objects
    [SerializeField] private List<GameObject> gameObjects;
    // A list of eUITypes relating to each game object at that index
    [SerializeField] private List<eUITypes> eUITypes;

    /// <summary>
    /// Dictionary setup is done in Awake, so ShowUI works even when it is called before Start.
    /// </summary>
    void Awake()
    {
        keyboard = Keyboard.current;
        // Sets the building screen game object to false
        buildingScreen.SetActive(false);
        // Gets components needed for future methods
        unlockItems = GetComponent<UnlockItems>();
        // UnitManager, SelectionManager, ResourceManager and UnlockItems must all be on this same
        // GameObject.
        unitManager = GetComponent<UnitManager>();
        // SelectionManager is used by TrainInfantry and UnloadUnits, so it must be present on this
        // object.
        selectionManager = GetComponent<SelectionManager>();
        // Update reads power from this every frame, so a missing ResourceManager throws every
        // frame.
        resourceManager = GetComponent<ResourceManager>();
        // Iterates through all values in the game object list
        for(int i = 0; i < gameObjects.Count; i++)
        {
            // Adds the the UI object to the dictionary based on its eUI type as the key and the game object list item as he value
            uiObjects[eUITypes[i]] = gameObjects[i];
        }
    }

    /// <summary>
    /// Re-runs the Awake setup after a load, because the dictionary and the cached references are
    /// not restored by the serializer.
    /// </summary>
    public override void OnPostLoad()
    {
        keyboard = Keyboard.current;
        // Unlike Awake, this checks the building screen for null before hiding it.
        if(buildingScreen != null)
        {
            buildingScreen.SetActive(false);
        }
        // Gets components needed for future methods
        unlockItems = GetComponent<UnlockItems>();
        unitManager = GetComponent<UnitManager>();
        selectionManager = GetComponent<SelectionManager>();
        resourceManager = GetComponent<ResourceManager>();
        // Iterates through all values in the game object list
        for (int i = 0; i < gameObjects.Count; i++)
        {
            // Adds the the UI object to the dictionary based on its eUI type as the key and the game object list item as he value
            uiObjects[eUITypes[i]] = gameObjects[i];
        }
    }

    /// <summary>
    /// The Escape check is skipped when no keyboard was present at Awake.
    /// </summary>
    private void Update()
    {
        // Checks to see if the escape key has been pressed in the fram
        if (keyboard != null && keyboard.escapeKey.wasPressedThisFrame)
        {
            // If so deselecty all objects and close any menus
            DeselectAllObjectUI();
            // DeselectAllObjectUI does not touch the building screen, so it is closed separately.
            CloseMenus();
        }
        // Checks to see if the resource manager power level is greater than 200
        if(resourceManager.GetPower() > 200)
        {
            // If so unlock an item
            unlockItems.UnlockItem(0);
        }
    }

    // A method to show a UI object base on the enum UI type passed in
    public void ShowUI(eUITypes uiType)
    {
        // Deselects all currently visible UI objects ensuring none are visible
        DeselectAllObjectUI();
        // Shows buttons that can be used to show the UI due if they are unlocked
        unlockItems.SetUIActive();
        // Sets the UI object to active in the dictionary based on the enum UI type passed in
        uiObjects[uiType].SetActive(true);
    }

    // A method to deselect all objects UI
    public void DeselectAllObjectUI()
    {
        // Iterates through all values in the dictionary
        foreach(GameObject uiObject in uiObjects.Values)
        {
            // Deactivates the UI objects
            uiObject.SetActive(false);
        }
    }

    // A method to train units based on the unit index passed in
    public void TrainInfantry(int unitIndex)
    {
        // Gets a reference to the current selected game object
        GameObject selectedObject = selectionManager.GetSelectedObject();
        // Checks to see if the game object has a Training Building compoenent on it
        if(selectedObject.GetComponent<TrainingBuilding>() != null)
        {
            // Logs the selected building and its spawn zone each time a unit is trained.
            Debug.Log(selectedObject);
            // Calling GetSpawnZone here runs the lazy lookup before SpawnUnit needs the zone.
            Debug.Log(selectedObject.GetComponent<TrainingBuilding>().GetSpawnZone());
            // Calls the SpawnUnit method from UnitManager passing in a reference to the unit based on the FetchUnit method's unit index parameter.
            // Then takes in the vector2 position value for the spawn zone.
            unitManager.SpawnUnit(selectedObject.GetComponent<TrainingBuilding>().GetUnit(unitIndex), selectedObject.GetComponent<TrainingBuilding>().GetSpawnZone().transform.position);
        }
    }

    // A method to unload the removal of unit's can choose
    public void UnloadUnits()
    {
        // Gets a reference to the current selected game object
        GameObject selectedObject = selectionManager.GetSelectedObject();
        // Checks to see if the game object has a Unit Capacity compoenent on it
        if (selectedObject.GetComponent<UnitCapacity>() != null)
        {
            // Calls the UnLoadUnits method from the Unit Capacity component
            selectedObject.GetComponent<UnitCapacity>().UnLoadUnits();
        }
    }

    // Shows or hides the building's screen
    public void ShowBuildingScreen()
    {
        // Deselects all currently visible UI objects ensuring none are visible
        DeselectAllObjectUI();
        // Shows buttons that can be used to show the UI due if they are unlocked
        unlockItems.SetUIActive();
        // Sets the building screen's visibility to either active or deactivated based on its current state
        buildingScreen.SetActive(!buildingScreen.activeSelf);
    }

    // Hides the building's screen
    public void CloseMenus()
    {
        // Sets the building screen's visibility to false
        buildingScreen.SetActive(false);
    }
}
