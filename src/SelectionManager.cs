using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.Linq;
using ZSerializer;

/// <summary>
/// Holds one list of selected units and, separately, one selected building or boat.
/// </summary>
public class SelectionManager : PersistentMonoBehaviour //This script controls the selection of units on the player's team, deselecting them, and setting the target of the selected units
{
    [SerializeField] GraphicRaycaster graphicRaycaster;
    [SerializeField] PointerEventData pointerEventData;
    [SerializeField] EventSystem eventSystem;
    private List<GameObject> SelectedUnits = new List<GameObject>();
    private GameObject selectedBuilding;
    /// <summary>
    /// Device references are read again in Start and OnPostLoad, since a device may not exist yet
    /// when fields are first set.
    /// </summary>
    private Keyboard keyboard = Keyboard.current;
    private Mouse mouse = Mouse.current;
    private UnitManager unitManager;
    private UiManager uiManager;
    private BuildingManager buildingManager;
    private bool isDraggingMouseBox;
    private Vector3 dragStartPosition;

    void Start()
    {
        mouse = Mouse.current;
        keyboard = Keyboard.current;
        unitManager = GetComponent<UnitManager>();
        uiManager = GetComponent<UiManager>();
        buildingManager = GetComponent<BuildingManager>();
    }

    public override void OnPostLoad()
    {
        mouse = Mouse.current;
        keyboard = Keyboard.current;
        unitManager = GetComponent<UnitManager>();
        uiManager = GetComponent<UiManager>();
        buildingManager = GetComponent<BuildingManager>();
    }

    void Update()
    {
        // While paused for a save or load, clicks are ignored and any box drag is cancelled, so no
        // drag continues after resuming.
        if (Time.timeScale != 0)
        {
            // A release ends the drag even over UI.
            if (mouse.leftButton.wasReleasedThisFrame)
            {
                isDraggingMouseBox = false;
            }
            // Everything below is skipped when the pointer is over UI, so clicking a button never
            // selects units or gives orders.
            if (!EventSystem.current.IsPointerOverGameObject()) //checks if the mouse is hovering over a button, this is to prevent combat or selection if the button is hovered
            {
                if (mouse.leftButton.wasPressedThisFrame) //left mouse button pressed
                {
                    LeftMouseButtonPressed();
                }
                // A box selection only runs once the mouse has moved from the press point, so a
                // plain click still works as a single select.
                if (isDraggingMouseBox && dragStartPosition != Input.mousePosition) //select any units that are inside the box border
                {
                    SelectUnitsInDraggingBox();
                }
                if (SelectedUnits.Count > 0) //if there is at least one unit in the list of selected units
                {
                    if (keyboard.escapeKey.wasPressedThisFrame) //we need a way of quickly deselecting the units when pressing escape
                    {
                        DeselectAllUnits();
                    }
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    // A left click on the ground, layer 7, clears the unit selection; this runs
                    // after LeftMouseButtonPressed in the same frame.
                    if (mouse.leftButton.wasPressedThisFrame && Physics.Raycast(ray, out hit, 100000.0f) && hit.collider.gameObject.layer == 7)
                    {
                        DeselectAllUnits();
                    }
                    if (mouse.rightButton.wasPressedThisFrame) //right mouse button is pressed
                    {
                        SetTarget();
                    }
                }
            }
        }
        else 
        {
            isDraggingMouseBox = false;
        }
    }

    private void LeftMouseButtonPressed()
    {
        isDraggingMouseBox = true;
        dragStartPosition = Input.mousePosition;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Layer 6 holds the selectable colliders; the collider sits on a child, so the unit is its
        // parent object.
        if (Physics.Raycast(ray, out hit, 1000000f, 1 << 6)) //make a raycast for any object within the maximum range (1,000,000) using bitwise on the 6th layer
        {
            GameObject unit = hit.transform.parent.gameObject;

            //show UI for the selected units
            if (unit.GetComponent<UIType>() != null)
            {
                uiManager.ShowUI(unit.GetComponent<UIType>().GetUIType());
                // Buildings and boats are selected on their own: units are dropped and only one
                // building's circle stays shown.
                if (buildingManager.buildingsList.Contains(unit) || unitManager.Boats.Contains(unit))
                {
                    DeselectAllUnits();
                    if (selectedBuilding != null)
                    {
                        selectedBuilding.GetComponent<SelectionUI>().HideSelectionCircle();
                    }
                    selectedBuilding = unit;
                    selectedBuilding.GetComponent<SelectionUI>().SetSelectionCircleActive();

                }
            }
            else
            { //left clicking on an object without any UIType component
                uiManager.DeselectAllObjectUI();
                if (selectedBuilding != null)
                {
                    selectedBuilding.GetComponent<SelectionUI>().HideSelectionCircle();
                    selectedBuilding = null;
                }
            }
            // Checked apart from the UIType branch, so a unit without UIType can still be
            // selected.
            if (unitManager.Units.Contains(unit) == true) //if the object hit is in the list of units, we know the object hit was a unit
            {
                ClickedOnUnit(unit);
            }
        }
        else 
        {
            // Nothing on layer 6 was hit; the building selection is cleared only if no UI element
            // is under the pointer and the ray hits ground.
            pointerEventData  = new PointerEventData(eventSystem);
            pointerEventData.position = mouse.position.ReadValue();
            List <RaycastResult> results = new List<RaycastResult>();
            if (graphicRaycaster == null)
            {
                graphicRaycaster = FindObjectOfType<GraphicRaycaster>();
            }
            graphicRaycaster.Raycast(pointerEventData, results);
            RaycastHit _hit;
            if (results.Count == 0 && Physics.Raycast(ray, out _hit, 100000.0f) && _hit.collider.gameObject.layer == 7) 
            {
                uiManager.DeselectAllObjectUI();
                if (selectedBuilding != null)
                {
                    selectedBuilding.GetComponent<SelectionUI>().HideSelectionCircle();
                    selectedBuilding = null;
                }
            }
        }
    }

    /// <summary>
    /// Right-click order: every selected unit follows the clicked object, then one task type is set
    /// from its components and the other tasks are cleared.
    /// </summary>
    private void SetTarget()
    {

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 10000.0f, 1 << 6))
        {
            Debug.Log("Object hit with raycast");
            GameObject targetObject = hit.transform.parent.gameObject;
            foreach (GameObject selectedUnit in SelectedUnits)
            {
                selectedUnit.GetComponent<Movement>().SetTarget(targetObject);
            }
            // Checked in order Resource, BuildingProgress, Enemy, UnitCapacity; an object with
            // more than one of these gets only the first matching order.
            if (targetObject.GetComponent<Resource>())
            {
                Debug.Log("Resource targeted");
                foreach (GameObject selectedUnit in SelectedUnits)
                {
                    if (selectedUnit.GetComponent<ResourceHarvesting>() != null)
                    {
                        selectedUnit.GetComponent<ResourceHarvesting>().SetTarget(targetObject);
                        
                    }
                    // These branches call GetComponent without null checks, so each selected unit
                    // must have Build, Attack, Garrison and ResourceHarvesting.
                    selectedUnit.GetComponent<Build>().SetTarget(null);
                    selectedUnit.GetComponent<Attack>().SetTarget(null);
                    selectedUnit.GetComponent<Garrison>().SetTarget(null);

                }
            }
            else if (targetObject.GetComponent<BuildingProgress>()) //if an object was hit was that object under construction
            {
                Debug.Log("Building Targeted");

                foreach (GameObject selectedUnit in SelectedUnits)
                {
                    if (selectedUnit.GetComponent<Build>() != null)
                    {
                        selectedUnit.GetComponent<Build>().SetTarget(targetObject);
                    }

                    selectedUnit.GetComponent<ResourceHarvesting>().SetTarget(null);
                    selectedUnit.GetComponent<Attack>().SetTarget(null);
                    selectedUnit.GetComponent<Garrison>().SetTarget(null);
                }

            }
            else if (targetObject.GetComponent<Enemy>()) //target clicked is an enemy
            {
                Debug.Log("Enemy targeted");
                Debug.Log("amount of selected units: " + SelectedUnits.Count.ToString());
                foreach (GameObject selectedUnit in SelectedUnits)
                {
                    if (selectedUnit.GetComponent<Attack>() != null) //as long as target is an enemy the units will start to attack it
                    {
                        selectedUnit.GetComponent<Attack>().SetTarget(targetObject);
                    }
                    selectedUnit.GetComponent<ResourceHarvesting>().SetTarget(null);
                    selectedUnit.GetComponent<Build>().SetTarget(null);
                    selectedUnit.GetComponent<Garrison>().SetTarget(null);
                    if (selectedUnit.GetComponent<SFXManager>() != null)
                    {
                        selectedUnit.GetComponent<SFXManager>().PlayGameSoundEffect(3);
                    }
                }
                
            }
            else if (targetObject.GetComponent<UnitCapacity>())
            {
                Debug.Log("Boat targeted");
                foreach (GameObject selectedUnit in SelectedUnits)
                {
                    if (selectedUnit.GetComponent<Garrison>() != null)
                    {
                        selectedUnit.GetComponent<Garrison>().SetTarget(targetObject);
                    }

                    if (selectedUnit.GetComponent<ResourceHarvesting>() != null)
                    {
                        selectedUnit.GetComponent<ResourceHarvesting>().SetTarget(null);
                    }
                    if (selectedUnit.GetComponent<Attack>() != null) 
                    {
                        selectedUnit.GetComponent<Attack>().SetTarget(null);
                    }
                    if (selectedUnit.GetComponent<Build>() != null)
                    {
                        selectedUnit.GetComponent<Build>().SetTarget(null);
                    }

                }
            }
            else 
            {
                // Units still follow the object set above; no task changes.
                Debug.Log("No action for object hit");
                return;
            }
        }
        else if (Physics.Raycast(ray, out hit, 10000.0f, (1 << 7))) //else if the player's mouse is on the ground
        {
            // ToList copies the selection so it can change during the loop without breaking the
            // enumeration.
            foreach (GameObject selectedUnit in SelectedUnits.ToList())
            {
                
                if (selectedUnit.GetComponent<Movement>() != null)
                {
                    Debug.Log("Unit destination set: " + hit.point.ToString()); 
                    selectedUnit.GetComponent<Movement>().SetTarget(null);
                    selectedUnit.GetComponent<Movement>().SetDestination(hit.point);
                    
                }
                if (selectedUnit.GetComponent<ResourceHarvesting>() != null)
                {
                    selectedUnit.GetComponent<ResourceHarvesting>().SetTarget(null); //setting the target to null will make the units stop following it for resources
                }
                if (selectedUnit.GetComponent<Build>() != null)
                {
                    selectedUnit.GetComponent<Build>().SetTarget(null);
                }
                if (selectedUnit.GetComponent<Attack>() != null)
                {
                    selectedUnit.GetComponent<Attack>().SetTarget(null);
                }
                if (selectedUnit.GetComponent<Garrison>() != null)
                {
                    selectedUnit.GetComponent<Garrison>().SetTarget(null);
                }
            }
        }
    }

    private void DeselectAllUnits()
    {
        foreach (GameObject selectedUnit in SelectedUnits.ToList())
        {
            Deselect(selectedUnit);
        }
    }

    /// <summary>
    /// Shift keeps the current selection and toggles the clicked unit; without Shift, the click
    /// selects only that unit.
    /// </summary>
    private void ClickedOnUnit(GameObject unit) //used to know if we should single select only one unit or keep all of the current selected units and shift select other units
    {
        Select(unit, true, Input.GetKey(KeyCode.LeftShift)||Input.GetKey(KeyCode.RightShift)) ;
    }

    /// <summary>
    /// Ignores units already selected so the list never holds duplicates.
    /// </summary>
    void SelectUtil(GameObject unit) 
    {
        if (SelectedUnits.Contains(unit))
        {
            return;
        }
        SelectedUnits.Add(unit);
        unit.GetComponent<SelectionUI>().SetSelectionCircleActive();
    }

    /// <summary>
    /// Box selection passes singleClick false and only adds. A click without Shift clears
    /// everything and then adds the unit, so clicking a selected unit keeps it selected alone; with
    /// Shift, clicking it removes it.
    /// </summary>
    public void Select (GameObject unit, bool singleClick = false, bool holdingShift = false) //a version of the select method for single clicks and holding shift
    {
        if (!singleClick)
        {
            SelectUtil(unit);
            return;
        }
        if (!holdingShift) //if we are not pressing shift, single selection (clicking on an unselected unit) will deselect all units
        {
            // Iterates over a copy because Deselect removes from SelectedUnits.
            foreach (GameObject selectedUnit in SelectedUnits.ToList()) //this code is executed if we click on a unit while we are not holding shift
            {
                Deselect(selectedUnit);
            }
        }
        if (SelectedUnits.Contains(unit) == false) //if the uni is not already contained in the selected units list, add it
        {
            SelectUtil(unit);
        }
        else //if the unit that was clicked is in the selected units list, we need to deselect it
        {
            Deselect(unit);
        }
    }

    public void Deselect(GameObject unit)
    {
            if (SelectedUnits.Contains(unit) == false)
            {
                return;
            }
            SelectedUnits.Remove(unit);
            unit.GetComponent<SelectionUI>().HideSelectionCircle();
    }

    /// <summary>
    /// Runs every frame while dragging; units outside the box are deselected, so a box replaces the
    /// current unit selection rather than adding to it.
    /// </summary>
    void SelectUnitsInDraggingBox() 
    {
        uiManager.DeselectAllObjectUI();
        Bounds bounds = DrawSelectionBox.GetViewportBounds(Camera.main, dragStartPosition, Input.mousePosition);
        foreach (GameObject unit in unitManager.Units.ToArray())
        {
            // Viewport x and y are compared to the box; z is the distance from the camera, so only
            // units between the near and far clip planes count.
            if (bounds.Contains(Camera.main.WorldToViewportPoint(unit.transform.position))) //if the viewport point of the object (unit) is within the bounds of the selection box, it is selectable
            {
                Select(unit);
            }
            else
            {
                Deselect(unit);
            }
        }
    }

    public GameObject GetSelectedObject() 
    {
        return selectedBuilding;
    }

    private void OnGUI()
    {
        if (isDraggingMouseBox)
        {
            var rect = DrawSelectionBox.GetScreenRect(dragStartPosition, Input.mousePosition);
            DrawSelectionBox.DrawScreenRect(rect, new Color(0.5f, 1f, 0.4f, 0.2f));
            DrawSelectionBox.DrawScreenRectBorder(rect, 1f, new Color(0.5f, 1f, 0.4f));
        }
    }

    /// <summary>
    /// Unlike Deselect, this leaves the selection circle as it is, for units whose circle is no
    /// longer needed.
    /// </summary>
    public void RemoveFromSelection(GameObject unit) 
    {
        if (SelectedUnits.Contains(unit)) 
        {
            SelectedUnits.Remove(unit);
        }
    }
}

/// <summary>
/// IMGUI helpers for the drag box, plus viewport bounds for box hit tests.
/// </summary>
public class DrawSelectionBox
{
    private static Texture2D _whiteTexture;
    /// <summary>
    /// A 1x1 white texture created on first use and then reused; GUI.color tints it when drawn.
    /// </summary>
    public static Texture2D WhiteTexture
    {
        get
        {
            if (_whiteTexture == null)
            {
                _whiteTexture = new Texture2D(1, 1);
                _whiteTexture.SetPixel(0, 0, Color.white);
                _whiteTexture.Apply();
            }
            return _whiteTexture;
        }
    }


    public static void DrawScreenRect(Rect rect, Color color)
    {
        GUI.color = color;
        GUI.DrawTexture(rect, WhiteTexture);
        // Resets the tint so later GUI drawing is not coloured.
        GUI.color = Color.white;
    }

    /// <summary>
    /// The four edges lie inside rect, so the border does not grow the box.
    /// </summary>
    public static void DrawScreenRectBorder(Rect rect, float thickness, Color color)
    {
        // Top
        DrawScreenRect(new Rect(rect.xMin, rect.yMin, rect.width, thickness), color);
        // Left
        DrawScreenRect(new Rect(rect.xMin, rect.yMin, thickness, rect.height), color);
        // Right
        DrawScreenRect(new Rect(rect.xMax - thickness, rect.yMin, thickness, rect.height), color);
        // Bottom
        DrawScreenRect(new Rect(rect.xMin, rect.yMax - thickness, rect.width, thickness), color);
    }
    /// <summary>
    /// Mouse positions start at the bottom left and GUI coordinates at the top left, so y is
    /// flipped: on a 1080-high screen, 100 becomes 980.
    /// </summary>
    public static Rect GetScreenRect(Vector3 screenPosition1, Vector3 screenPosition2)
    {
        // Move origin from bottom left to top left
        screenPosition1.y = Screen.height - screenPosition1.y; //Screen.height will give you the height of the window
        screenPosition2.y = Screen.height - screenPosition2.y;
        // Calculate corners
        var topLeft = Vector3.Min(screenPosition1, screenPosition2);
        var bottomRight = Vector3.Max(screenPosition1, screenPosition2);
        // Create Rect
        return Rect.MinMaxRect(topLeft.x, topLeft.y, bottomRight.x, bottomRight.y);
    }

    /// <summary>
    /// Reads Camera.main rather than the camera argument for x and y, and uses the argument only
    /// for the depth range.
    /// </summary>
    public static Bounds GetViewportBounds(Camera camera, Vector3 screenPosition1, Vector3 screenPosition2) 
    {
        var vp1 = Camera.main.ScreenToViewportPoint(screenPosition1);
        var vp2 = Camera.main.ScreenToViewportPoint(screenPosition2);
        var min = Vector3.Min(vp1, vp2);
        var max = Vector3.Max(vp1, vp2);
        min.z = camera.nearClipPlane;
        max.z = camera.farClipPlane;

        var bounds = new Bounds();
        bounds.SetMinMax(min, max);
        return bounds;
    }
}
