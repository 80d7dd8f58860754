/*
 * Counts resources deposited into this store and forwards each deposit to the manager's held and
 * total counts; Awake and OnPostLoad find the manager and fill the tally's keys.
 */
using System.Collections.Generic;
using UnityEngine;
using ZSerializer;

public class ResourceStorage : PersistentMonoBehaviour
{
    Dictionary<ResourceManager.eResources, int> resourceCount = new Dictionary<ResourceManager.eResources, int>();
    private ResourceManager resourceManager;

    private void Awake() 
    { 
        resourceManager = FindObjectOfType<ResourceManager>();
        resourceCount = resourceManager.MakeDictionary(resourceCount);
    }

    public override void OnPostLoad()
    {
        resourceManager = FindObjectOfType<ResourceManager>();
        resourceCount = resourceManager.MakeDictionary(resourceCount);
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// The amount is added as given, so all three counts change by the same value.
    /// </summary>
    public void DepositResources(ResourceManager.eResources resourceType, int resourceAmount) 
    {
        resourceCount[resourceType] += resourceAmount;
        resourceManager.resourceCount[resourceType] += resourceAmount;
        resourceManager.totalResources[resourceType] += resourceAmount;
        Debug.Log(resourceAmount.ToString() + " of " + resourceType.ToString() + "deposited");
    }
}
