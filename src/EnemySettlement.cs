/*
 * Spawns enemy units near a child spawn zone and sends each finished group at the nearest other
 * settlement. Update runs two independent counters: a timer against spawnInterval, and the enemies
 * list against enemyCountToAttack. Each is drawn at random when it is first needed (value 0) and
 * redrawn after each spawn or attack. The player's power from ResourceManager shortens the spawn
 * bounds by one second per 100 and enlarges the group bounds by one enemy per 10. AssignValues
 * runs in Awake and after a load so that the managers are set before Update uses them; it also
 * reports this object to BuildingManager.
 */
using System.Collections.Generic;
using ZSerializer;
using UnityEngine;
using UnityEngine.AI;

public class EnemySettlement : PersistentMonoBehaviour
{
    private UnitManager unitManager;
    private BuildingManager buildingManager;
    private ResourceManager resourceManager;
    [SerializeField] private GameObject enemy;
    [SerializeField] private GameObject spawnZone;

    /// <summary>
    /// Base bounds in seconds. After each spawn, the working bounds below are set to these minus
    /// power/100.
    /// </summary>
    private int maxBaseSpawnInterval = 10, minBaseSpawnInterval = 5;
    private int maxSpawnInterval = 10, minSpawnInterval = 5;
    private int spawnInterval;
    private List<GameObject> enemies = new List<GameObject>();

    /// <summary>
    /// Base group sizes. power/10 is added to both to get the working bounds below.
    /// </summary>
    private int minBaseEnemiesToAttack = 5, maxBaseEnemiesToAttack = 10;
    /// <summary>
    /// A value of 0 means no group size has been drawn yet; Update draws one.
    /// </summary>
    [SerializeField] private int enemyCountToAttack;
    private int minEnemiesToAttack = 5, maxEnemiesToAttack = 10;
    private float timer;

    private void Awake()
    {
        AssignValues();
    }

    public override void OnPostLoad()
    {
        AssignValues();
    }

    private void AssignValues()
    {
        resourceManager = FindObjectOfType<ResourceManager>();
        unitManager = FindObjectOfType<UnitManager>();
        buildingManager = FindObjectOfType<BuildingManager>();
        // The spawn zone is the child at index 3 of this transform.
        spawnZone = transform.GetChild(3).gameObject;
        buildingManager.AddEnemySettlementToList(gameObject);
    }

    private void Update()
    {
        // Only 0 before the first draw, since SetSpawnInterval never returns less than 1. Counting
        // starts on the next frame.
        if (spawnInterval == 0)
        {
            SetSpawnInterval();
        }
        else
        {
            if (timer >= spawnInterval)
            {
                // The timer is reset even when SpawnEnemy finds no NavMesh point, so a failed
                // spawn still waits a full interval.
                SpawnEnemy();
                timer = 0;
            }
            else
            {
                timer += Time.deltaTime;
            }
        }

        if (enemyCountToAttack == 0)
        {
            SetEnemyCountToAttack();
        }
        else
        {
            // The group attacks when the list size exactly equals the drawn count. For example,
            // with a count of 7 the seventh spawn sends all seven. Destroyed enemies stay in the
            // list and still count, but the null check below skips them.
            if (enemies.Count != 0 && enemies.Count == enemyCountToAttack)
            {
                foreach (GameObject enemy in enemies)
                {
                    if (enemy!= null)
                    {
                        enemy.GetComponent<Movement>().SetTarget(SearchNearestSettlement());
                        enemy.GetComponent<Attack>().SetTarget(SearchNearestSettlement());
                    }
                }
                // Emptying the list starts a new group, and its size is drawn with the current
                // power.
                enemies.Clear();
                SetEnemyCountToAttack();
            }
        }
    }

    private void SpawnEnemy()
    {
        if (spawnZone == null)
        {
            AssignValues();
        }

        // Looks for a Walkable point within 100 units of the spawn zone. If none is found, nothing
        // spawns and the interval is kept.
        if (NavMesh.SamplePosition(spawnZone.transform.position, out NavMeshHit navHit, 100, 1 << NavMesh.GetAreaFromName("Walkable")))
        {
            GameObject newUnit = unitManager.SpawnUnit(enemy, navHit.position);
            // The interval is drawn before the bounds are updated, so a power change first affects
            // the draw after this one.
            SetSpawnInterval();

            enemies.Add(newUnit);
            UpdateMinAndMaxValuesSpawnInterval();
        }
    }

    private GameObject SearchNearestSettlement()
    {
        float distanceToObject;
        // Settlements 100000 or more units away are never picked. If no other settlement
        // qualifies, the result is null.
        float smallestDistance = 100000;
        GameObject closestObject = null;

        foreach (GameObject settlement in buildingManager.settlements)
        {
            // Excludes this object in case it is in the settlements list.
            if (settlement != this.gameObject)
            {
                distanceToObject = Vector3.Distance(transform.position, settlement.transform.position);
                if (distanceToObject < smallestDistance)
                {
                    smallestDistance = distanceToObject;
                    closestObject = settlement;
                }
            }
        }

        return closestObject;
    }

    private void SetSpawnInterval()
    {
        // The integer overload of Random.Range excludes the maximum, so 5 and 10 give intervals of
        // 5 to 9 seconds; high power can push the bounds to zero or below, so at least 1 second.
        spawnInterval = Mathf.Max(1, Random.Range(minSpawnInterval, maxSpawnInterval));
    }

    private void SetEnemyCountToAttack()
    {
        UpdateMinAndMaxEnemiesToAttack();
        // The integer Range excludes the maximum. At power 30 the bounds are 8 and 13, so a group
        // has 8 to 12 enemies.
        enemyCountToAttack = Random.Range(minEnemiesToAttack, maxEnemiesToAttack);
    }

    private void UpdateMinAndMaxValuesSpawnInterval()
    {
        // Uses integer division: at power 250 both bounds drop by 2, to 3 and 8, which gives 3 to
        // 7 seconds.
        minSpawnInterval = minBaseSpawnInterval - (resourceManager.GetPower() / 100);
        maxSpawnInterval = maxBaseSpawnInterval - (resourceManager.GetPower() / 100);
    }
    
    private void UpdateMinAndMaxEnemiesToAttack()
    {
        minEnemiesToAttack = minBaseEnemiesToAttack + (resourceManager.GetPower() / 10);
        maxEnemiesToAttack = maxBaseEnemiesToAttack + (resourceManager.GetPower() / 10);
    }
}
