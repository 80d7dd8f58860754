using System.Collections.Generic;
using UnityEngine;
using ZSerializer;

/// <summary>
/// Tracks which build and unit buttons are unlocked, based on power thresholds.
/// </summary>
public class UnlockItems : PersistentMonoBehaviour
{
    private ResourceManager resourceManager;
    // A list of Booleans 
    [SerializeField] private List<bool> isUnlocked = new List<bool>();
    // A list of GameObjects that place buliding either in or relating to this scene
    [SerializeField] private List<GameObject> uiButtons = new List<GameObject>();
    // An integer variable pertaining to the current amount of the resource Power
    private int power;
    // Start is called before the first frame update
    void Start()
    {
        // A ResourceManager must be on the same GameObject, because Update reads it every frame.
        resourceManager = GetComponent<ResourceManager>();
    }
    /// <summary>
    /// The reference is not serialized, so it is re-fetched after a load.
    /// </summary>
    public override void OnPostLoad()
    {
        resourceManager = GetComponent<ResourceManager>();
    }
    // Update is called once per fram
    private void Update()
    {
        // sets power to the current power of the scene
        power = resourceManager.GetPower();
        // Checks to see if power is greater than various amounts based on different unit unlock present in this scene
        if(power > 1000)
        {
            // Each threshold is checked on its own, so every tier reached unlocks in the same
            // frame. For example, power 1200 sets indices 1 to 6.
            UnlockItem(6);
        }
        if(power > 500)
        {
            // Power above 500 unlocks index 5.
            UnlockItem(5);
        }
        if (power > 400)
        {
            // Power above 400 unlocks index 4.
            UnlockItem(4);
        }
        if (power > 300)
        {
            // Power above 300 unlocks index 3.
            UnlockItem(3);
        }
        if (power > 200)
        {
            // Power above 200 unlocks index 2. UiManager separately unlocks index 0 above 200.
            UnlockItem(2);
        }
        // Checks to see if power is greater that 100, this is the minimum requirement for the first unit
        if (power > 100)
        {
            // Power above 100 unlocks index 1; at 100 or below nothing unlocks. Index 0 is
            // unlocked only by UiManager.
            UnlockItem(1);
        }
    }

    //  A method to call this when a new UI screen is called to ensure only unlocked ui buttons appear.
    public void SetUIActive()
    {
        // Iterates through the unlock game object list
        for (int i = 0; i < uiButtons.Count; i++)
        {
            // Sets to the game object to be either active or false based on the corresponding bool value in the boolean list
            uiButtons[i].SetActive(isUnlocked[i]);
        }
    }

    // A method that unlocks a building or unit based on the int passed in
    public void UnlockItem(int index)
    {
        // Sets the bool to true at the index passed in
        isUnlocked[index] = true;
    }
}
