/*
 * Every few seconds, a unit without an attack target picks the nearest opposing object inside its
 * range and hands it to its Attack component and, if present, its Movement component. Whether the
 * object carries an Enemy component decides the side: player objects scan the unit manager's
 * enemies, while enemies scan player units and then buildings. The manager references are looked
 * up again after a save is loaded.
 */
using ZSerializer;
using UnityEngine;
using UnityEngine.Windows;

public class AgroRange : PersistentMonoBehaviour
{
    [SerializeField] private float agroRange = 50;
    private UnitManager unitManager;
    private BuildingManager buildingManager;
    /// <summary>
    /// Seconds between scans; the timer only resets when a scan actually runs.
    /// </summary>
    private float CheckEnemiesInterval = 5f;

    private float timer;
    private float distanceToEnemy;
    private float nearestDistance = 100f;

    private void Awake()
    {
        unitManager = FindObjectOfType<UnitManager>();
        buildingManager = FindObjectOfType<BuildingManager>();
    }

    public override void OnPostLoad()
    {
        unitManager = FindObjectOfType<UnitManager>();
        buildingManager = FindObjectOfType<BuildingManager>();
    }

    private void Update()
    {
        // Once the interval has passed, the timer stays full, so a unit holding a target scans
        // again on the first frame it has none.
        if (timer < CheckEnemiesInterval)
        {
            timer += Time.deltaTime;
            return;
        }
        if (!gameObject.GetComponent<Attack>().HasTarget())
        {
            CheckForEnemies();
        }
    }

    public void CheckForEnemies()
    {
        // Reset on each scan. A candidate must be closer than both agroRange and this value, so
        // with agroRange 50 the range decides, and a range above 100 is capped at 100.
        nearestDistance = 100f;
        if (!gameObject.GetComponent<Enemy>())
        {
            foreach (GameObject enemy in unitManager.Enemies)
            {
                distanceToEnemy = Vector3.Distance(transform.position, enemy.transform.position);
                if (distanceToEnemy < agroRange && distanceToEnemy < nearestDistance)
                {
                    Debug.Log("Agro range target changed");
                    nearestDistance = distanceToEnemy;
                    GetComponent<Attack>().SetTarget(enemy);
                    if(gameObject.GetComponent<Movement>() != null)
                    {
                        GetComponent<Movement>().SetTarget(enemy);
                    }
                }
            }
        }
        else
        {
            foreach (GameObject unit in unitManager.Units)
            {
                distanceToEnemy = Vector3.Distance(transform.position, unit.transform.position);
                if (distanceToEnemy < agroRange && distanceToEnemy < nearestDistance)
                {
                    nearestDistance = distanceToEnemy;
                    if (GetComponent<Attack>() != null)
                    {
                        GetComponent<Attack>().SetTarget(unit);
                    }
                    if (GetComponent<Movement>() != null)
                    {
                        GetComponent<Movement>().SetTarget(unit);
                    }
                }
            }

            // nearestDistance carries over from the unit loop, so a building is chosen only when
            // it is closer than every in-range unit; the last SetTarget call made wins.
            foreach(GameObject building in buildingManager.buildingsList)
            {
                distanceToEnemy = Vector3.Distance(transform.position, building.transform.position);
                if(distanceToEnemy < agroRange && distanceToEnemy < nearestDistance)
                {
                    nearestDistance = distanceToEnemy;
                    if (GetComponent<Attack>() != null)
                    {
                        GetComponent<Attack>().SetTarget(building);
                    }
                    if (GetComponent<Movement>() != null)
                    {
                        GetComponent<Movement>().SetTarget(building);
                    }
                }
            }
        }
        timer = 0f;
    }
}
