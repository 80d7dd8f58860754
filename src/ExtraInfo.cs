/*
 * Fills a hover panel with the wood, food and stone cost of one unit or building type, and shows
 * that panel only while the pointer is over this UI element. isUnit decides whether ID indexes
 * UnitManager.units or BuildingManager.buildings, and each counter text is optional. Start and
 * OnPostLoad do the same fill and then hide the panel; the pointer handlers show and hide it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using ZSerializer;

public class ExtraInfo : PersistentMonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// The panel that is shown on hover. It may be left unassigned, in which case nothing toggles.
    /// </summary>
    [SerializeField] private GameObject infoObject;

    private BuildingManager buildingManager;
    private UnitManager unitManager;

    [SerializeField] private TMP_Text woodCounter;
    [SerializeField] private TMP_Text foodCounter;
    [SerializeField] private TMP_Text stoneCounter;

    /// <summary>
    /// Index into the unit or building list chosen by isUnit. It must be within that list's range.
    /// </summary>
    [SerializeField] private int ID;
    [SerializeField] private bool isUnit;

    private void Start()
    {
        // Only the manager that matches isUnit is looked up; the other field stays null.
        if (isUnit)
        {
            unitManager = FindObjectOfType<UnitManager>();

            // Counters left unassigned are skipped, so a panel can show only some of the costs.
            if(woodCounter != null)
            {
                woodCounter.text = unitManager.units[ID].woodCost.ToString();
            }

            if (foodCounter != null)
            {
                foodCounter.text = unitManager.units[ID].foodCost.ToString();
            }

            if (stoneCounter != null)
            {
                stoneCounter.text = unitManager.units[ID].stoneCost.ToString();
            }

        }
        else
        {
            buildingManager = FindObjectOfType<BuildingManager>();

            if (woodCounter != null)
            {
                woodCounter.text = buildingManager.buildings[ID].woodCost.ToString();
            }

            if (foodCounter != null)
            {
                foodCounter.text = buildingManager.buildings[ID].foodCost.ToString();
            }

            if (stoneCounter != null)
            {
                stoneCounter.text = buildingManager.buildings[ID].stoneCost.ToString();
            }
        }

        // Hidden at the start, so the panel appears only on hover.
        if(infoObject != null)
        {
            infoObject.SetActive(false);
        }
    }

    public override void OnPostLoad()
    {
        // Repeats the steps of Start after a load, so the costs come from the managers as loaded
        // and the panel starts hidden again.
        if (isUnit)
        {
            unitManager = FindObjectOfType<UnitManager>();

            if (woodCounter != null)
            {
                woodCounter.text = unitManager.units[ID].woodCost.ToString();
            }

            if (foodCounter != null)
            {
                foodCounter.text = unitManager.units[ID].foodCost.ToString();
            }

            if (stoneCounter != null)
            {
                stoneCounter.text = unitManager.units[ID].stoneCost.ToString();
            }
        }
        else
        {
            buildingManager = FindObjectOfType<BuildingManager>();

            if (woodCounter != null)
            {
                woodCounter.text = buildingManager.buildings[ID].woodCost.ToString();
            }

            if (foodCounter != null)
            {
                foodCounter.text = buildingManager.buildings[ID].foodCost.ToString();
            }

            if (stoneCounter != null)
            {
                stoneCounter.text = buildingManager.buildings[ID].stoneCost.ToString();
            }
        }

        if (infoObject != null)
        {
            infoObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called by Unity's EventSystem when the pointer enters this element; the panel stays visible
    /// until OnPointerExit.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if(infoObject != null)
        {
            infoObject.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (infoObject != null)
        {
            infoObject.SetActive(false);
        }
    }
}
