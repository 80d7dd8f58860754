/*
 * Runs a worker's gather-and-deliver loop each frame. It walks to harvestPoint and strikes it
 * every resourceHarvestingInterval seconds while the load is below maxResources, then walks to the
 * nearest ResourceStorage and deposits everything. Each strike starts the attack animation and
 * schedules HarvestResources after timeTillDamage. That method takes from the Resource, adds to
 * both the total load and the per-type dictionary, and plays a sound. SetTarget sets the node. If
 * the node is gone, the worker stops striking but still delivers once it is full.
 */
using System.Collections.Generic;
using System.Linq;
using ZSerializer;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.AI;

public class ResourceHarvesting : PersistentMonoBehaviour
{
    /// <summary>
    /// Seconds between strikes.
    /// </summary>
    [SerializeField] private float resourceHarvestingInterval = 2;

    [SerializeField] private GameObject harvestPoint;
    private GameObject depositPoint;

    [SerializeField] private float harvestRange;
    [SerializeField] private float depositRange;

    /// <summary>
    /// Taken from the node and added to the load on each strike.
    /// </summary>
    [SerializeField] private int harvestAmount;

    Dictionary<ResourceManager.eResources, int> resourceCount = new Dictionary<ResourceManager.eResources, int>();

    /// <summary>
    /// The load can go over this value: with a maximum of 10 and 4 per strike, the load goes 4, 8,
    /// then 12.
    /// </summary>
    [SerializeField] private int maxResources;
    [SerializeField] private int resourcesInInventory;

    private float timer;

    private ResourceManager resourceManager;
    private Movement movement;
    private HumanAnimation humanAnimation;
    private SFXManager sfxManager;

    private float timeTillDamage;

    private void Awake()
    {
        movement = GetComponent<Movement>();
        humanAnimation = GetComponent<HumanAnimation>();
        sfxManager = GetComponent<SFXManager>();
        if (humanAnimation != null)
        {
            timeTillDamage = humanAnimation.GetTimeTillDamage();
        }

        resourceManager = FindObjectOfType<ResourceManager>();
        // HarvestResources adds with +=, so this dictionary needs an entry for every type the
        // worker can gather.
        resourceCount = resourceManager.MakeDictionary(resourceCount);
    }

    public override void OnPostLoad()
    {
        movement = GetComponent<Movement>();
        humanAnimation = GetComponent<HumanAnimation>();
        sfxManager = GetComponent<SFXManager>();
        if (humanAnimation != null)
        {
            timeTillDamage = humanAnimation.GetTimeTillDamage();
        }

        resourceManager = FindObjectOfType<ResourceManager>();
        resourceCount = resourceManager.MakeDictionary(resourceCount);
    }

    private void Update()
    {
        // The timer stops at the interval, so a worker that walked long enough strikes as soon as
        // it arrives.
        if (timer < resourceHarvestingInterval)
        {
            timer += Time.deltaTime;
        }
        if (harvestPoint != null && resourcesInInventory < maxResources)
        {
            if (Vector3.Distance(transform.position, harvestPoint.transform.position) < harvestRange)
            {
                transform.LookAt(harvestPoint.transform.position, Vector3.up);

                // Drops the path, so the worker stands still while it harvests.
                movement.SetTarget(null);

                if (timer >= resourceHarvestingInterval)
                {
                    if (humanAnimation != null)
                    {
                        humanAnimation.PlayAttackAnimation();
                    }
                    // The effect lands timeTillDamage seconds later, but the timer restarts now,
                    // so strikes stay one interval apart.
                    Invoke("HarvestResources", timeTillDamage);
                    timer = 0;
                }
            }
            else
            {
                movement.SetTarget(harvestPoint);
            }
        }
        
        if(resourcesInInventory >= maxResources)
        {
            // While the worker is full, the search runs every frame, so the nearest storage is
            // picked again as the worker moves.
            ResourceStorage[] resourceStorages = FindObjectsOfType<ResourceStorage>();
            GameObject target = null;
            float distanceToObject;
            // Storages 1000 or more units away are ignored; with none in range depositPoint is
            // null and the worker waits with its load.
            float smallestDistance = 1000;

            foreach (ResourceStorage resourceStorage in resourceStorages)
            {
                distanceToObject = Vector3.Distance(transform.position, resourceStorage.gameObject.transform.position);
                if (distanceToObject < smallestDistance)
                {
                    target = resourceStorage.gameObject;
                    smallestDistance = distanceToObject;
                }
            }
            depositPoint = target;

            // A null deposit point stops the agent, since Movement.SetTarget(null) drops the path.
            movement.SetTarget(depositPoint);

            if (depositPoint != null && Vector3.Distance(transform.position, depositPoint.transform.position) < depositRange)
            {
                // ToArray gives a snapshot to iterate, so zeroing the values does not write to the
                // collection being enumerated. Types with zero carried are still deposited, with
                // an amount of 0.
                foreach (KeyValuePair<ResourceManager.eResources, int> element in resourceCount.ToArray())
                {
                    depositPoint.GetComponent<ResourceStorage>().DepositResources(element.Key, element.Value);
                    resourceCount[element.Key] = 0;
                }

                resourcesInInventory = 0;

                if (harvestPoint != null)
                {
                    // Sends the worker back to its node; if the node is gone, the worker stays
                    // where it is.
                    movement.SetTarget(harvestPoint);
                }
            }
        }
    }

    public void SetTarget(GameObject target)
    {
        harvestPoint = target;
    }

    private void HarvestResources()
    {
        // The node can be destroyed while the Invoke is pending; in that case nothing is taken or
        // added.
        if (harvestPoint != null)
        {
            harvestPoint.GetComponent<Resource>().Harvest(harvestAmount);
            resourcesInInventory += harvestAmount;
            // Destroy takes effect only at the end of the frame, so the node can still be read
            // after a Harvest call that destroyed it.
            resourceCount[harvestPoint.GetComponent<Resource>().GetResourceType()] += harvestAmount;

            sfxManager.PlaySoundEffect(1);
        }
    }
}
