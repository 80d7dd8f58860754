/*
 * Walks a unit to a chosen building and hands it to that building's UnitCapacity once it is closer
 * than garrisonRange. SetTarget sets the building, and Update steers through Movement each frame
 * until the unit is in range. This class never clears garrisonTarget.
 */
using ZSerializer;
using UnityEngine;

public class Garrison : PersistentMonoBehaviour
{
    private float garrisonRange = 50;
    private GameObject garrisonTarget;
    /// <summary>
    /// The number of capacity slots this unit takes; it is passed to GarrisonUnit.
    /// </summary>
    [SerializeField] private int size;
    private Movement movement;

    private void Awake()
    {
        movement = GetComponent<Movement>();
    }

    public override void OnPostLoad()
    {
        movement = GetComponent<Movement>();
    }

    private void Update()
    {
        if(garrisonTarget != null)
        {
            // Within 50 units the unit asks to be garrisoned; an accepted unit is deactivated, so
            // it is counted once.
            if(Vector3.Distance(transform.position, garrisonTarget.transform.position) < garrisonRange)
            {
                garrisonTarget.GetComponent<UnitCapacity>().GarrisonUnit(gameObject, size);
            }
            else
            {
                movement.SetTarget(garrisonTarget);
            }
        }
    }

    public void SetTarget(GameObject target)
    {
        garrisonTarget = target;
    }
}
