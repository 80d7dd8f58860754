/*
 * Every productionInterval seconds, adds productionAmount of one resource to its own tally and to
 * the manager's held and total counts; Awake and OnPostLoad find the manager and fill the tally's
 * keys.
 */
using System.Collections.Generic;
using UnityEngine;
using ZSerializer;

public class ResourceProduction : PersistentMonoBehaviour
{
    Dictionary<ResourceManager.eResources, int> resourceCount = new Dictionary<ResourceManager.eResources, int>();
    [SerializeField] private int productionAmount;
    [SerializeField] private int productionInterval;
    private float timer;
    [SerializeField] private ResourceManager.eResources resource;
    private ResourceManager resourceManager;

    void Awake()
    {
        resourceManager = FindObjectOfType<ResourceManager>();
        resourceCount = resourceManager.MakeDictionary(resourceCount);
    }

    public override void OnPostLoad()
    {
        resourceManager = FindObjectOfType<ResourceManager>();
        resourceCount = resourceManager.MakeDictionary(resourceCount);
    }

    private void FixedUpdate()
    {
        // The timer grows by the fixed step, and the tick that reaches the interval only produces
        // and resets to 0, dropping any overshoot; with an interval of 2 and a step of 0.02, about
        // 101 steps pass per yield.
        if (timer < productionInterval) 
        {
            timer += Time.deltaTime;
            return;
        }
        resourceCount[resource] += productionAmount;
        resourceManager.resourceCount[resource] += productionAmount;
        resourceManager.totalResources[resource] += productionAmount;
        timer = 0;
    }
}
