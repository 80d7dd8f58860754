/*
 * A harvestable node that holds an amount of one resource type, starting at initialResourceAmount.
 * Harvest subtracts from that amount and destroys the node once it reaches zero or below.
 * OnPostLoad adds the entry only if loading left it missing.
 */
using System.Collections.Generic;
using ZSerializer;
using UnityEngine;

public class Resource : PersistentMonoBehaviour
{
    private Dictionary<ResourceManager.eResources, int> resourceCount = new Dictionary<ResourceManager.eResources, int>();

    [SerializeField] private ResourceManager.eResources resource;
    [SerializeField] private int initialResourceAmount;

    private ResourceManager resourceManager;

    private void Awake()
    {
        resourceManager = FindObjectOfType<ResourceManager>();
        // Add is safe here because Awake runs once per instance and starts from an empty
        // dictionary.
        resourceCount.Add(resource, initialResourceAmount);
    }

    public override void OnPostLoad()
    {
        resourceManager = FindObjectOfType<ResourceManager>();
        if (!resourceCount.ContainsKey(resource))
        {
            resourceCount.Add(resource, initialResourceAmount);
        }
    }

    public ResourceManager.eResources GetResourceType()
    {
        return resource;
    }

    public void Harvest(int harvestAmount)
    {
        // For example, with 10 left and 3 taken per strike: 7, 4, 1, then -2, and the fourth
        // strike destroys the node. The caller is not told about the shortfall.
        resourceCount[resource] -= harvestAmount;
        
        if(resourceCount[resource] <= 0)
        {
            Destroy(gameObject);
        }
    }
}
