/*
 * Keeps the player's wood, food and stone in two dictionaries: resourceCount for what is held now
 * and totalResources for everything ever gained. Each frame it turns the totals into a power value
 * and writes the held counts and power to four text labels. Production and storage components add
 * straight into both dictionaries. Start seeds both with a zero per resource plus the starting
 * amounts, unless OnPostLoad has already set the load flag.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using ZSerializer;

public class ResourceManager : PersistentMonoBehaviour
{
    public enum eResources { wood, food, stone }
    public Dictionary<eResources, int> resourceCount = new Dictionary<eResources, int>();
    public Dictionary<eResources, int> totalResources = new Dictionary<eResources, int>();
    [SerializeField, NonZSerialized] private TMP_Text woodCounter;
    [SerializeField, NonZSerialized] private TMP_Text foodCounter;
    [SerializeField, NonZSerialized] private TMP_Text stoneCounter;
    [SerializeField, NonZSerialized] private TMP_Text powerCounter;
    [SerializeField] private int power;
    [SerializeField] private int startingWood = 1000;
    [SerializeField] private int startingFood;
    [SerializeField] private int startingStone = 1000;
    /// <summary>
    /// Set by OnPostLoad so that Start leaves the loaded counts as they are instead of seeding them
    /// again.
    /// </summary>
    private bool isNotFirstStartup = false;

    void Start()
    {
        if (!isNotFirstStartup) 
        {
            MakeDictionary(resourceCount);
            MakeDictionary(totalResources);
            AddStartingResources();
        } 
    }

    public override void OnPostLoad()
    {
        isNotFirstStartup = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Integer division by 10 of the summed totals, e.g. 1000 + 0 + 1000 = 2000 gives 200;
        // these indexers need all three keys to be present.
        power = (totalResources[eResources.wood] + totalResources[eResources.food] + totalResources[eResources.stone]) / 10;
        woodCounter.text = resourceCount[eResources.wood].ToString();
        foodCounter.text = resourceCount[eResources.food].ToString();
        stoneCounter.text = resourceCount[eResources.stone].ToString();
        powerCounter.text = power.ToString();
    }

    /// <summary>
    /// Adds a zero entry for each missing resource, keeps existing values, and returns the same
    /// instance it was given.
    /// </summary>
    public Dictionary<eResources, int> MakeDictionary(Dictionary<eResources, int> dictionary) 
    {
        if(!dictionary.ContainsKey(eResources.wood))
        {
            dictionary.Add(eResources.wood, 0);
        }
        if (!dictionary.ContainsKey(eResources.food))
        {
            dictionary.Add(eResources.food, 0);
        }
        if (!dictionary.ContainsKey(eResources.stone))
        {
            dictionary.Add(eResources.stone, 0);
        }
        return dictionary;
    }

    private void AddStartingResources() 
    {
        resourceCount[eResources.wood] += startingWood;
        resourceCount[eResources.food] += startingFood;
        resourceCount[eResources.stone] += startingStone;
        totalResources[eResources.wood] += startingWood;
        totalResources[eResources.food] += startingFood;
        totalResources[eResources.stone] += startingStone;
    }
    
    public int GetPower() 
    {
        return power;
    }
}
