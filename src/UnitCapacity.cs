using ZSerializer;
using UnityEngine;

/// <summary>
/// Holds garrisoned units as children, with the total size capped by carryingCapacity, and fires
/// the turrets while any unit is inside.
/// </summary>
public class UnitCapacity : PersistentMonoBehaviour
{
    [SerializeField] private int carryingCapacity;
    [SerializeField] private int currentCapacity;
    [SerializeField] private GameObject[] turrets;
    [SerializeField] private int garrisonDamage;
    private float timer = 0;

    private void OnDestroy()
    {
        // Releases the garrisoned child units before the building goes away.
        foreach (Transform unit in transform)
        {
            if (unit.GetComponent<Unit>() != null)
            {
                unit.GetComponent<Unit>().ExitGarrison();
            }
        }
    }

    public override void OnPostLoad()
    {
    }

    private void Update()
    {
        if(timer < 2)
        {
            timer += Time.deltaTime;
        }

        // Only children holding Movement and Attack are expected here; any other child throws.
        foreach(Transform unit in transform)
        {
            if (unit.gameObject != null)
            {
                unit.GetComponent<Movement>().SetTarget(null);
                unit.GetComponent<Movement>().SetTargetWithoutResetting(null);
                foreach (GameObject turret in turrets)
                {
                    if (turret != null)
                    {
                        // Called once per unit per turret each frame, so the number of garrisoned
                        // units multiplies the turret calls.
                        turret.GetComponent<Attack>().AttackGarrison(garrisonDamage);
                        // The shared sound is limited to once every 2 seconds.
                        if(timer >= 2)
                        {
                            FindObjectOfType<SFXManager>().PlayGameSoundEffect(7);
                            timer = 0;
                        }

                        if(turret.GetComponent<Attack>().CheckForTarget())
                        {
                            unit.GetComponent<Attack>().SetTarget(turret.GetComponent<Attack>().GetTarget());
                            // Each unit takes the first turret that has a target.
                            break;
                        }
                    }
                }
            }
        }
    }

    public void GarrisonUnit(GameObject unit, int size)
    {
        // Units that do not fit are ignored and stay unparented, so Garrison keeps asking for
        // them.
        if(currentCapacity + size <= carryingCapacity)
        {
            currentCapacity = currentCapacity + size;
            unit.transform.parent = gameObject.transform;
        }
    }

    public void RemoveUnit(int size)
    {
        // Not clamped, so removing more than was added makes the count negative.
        currentCapacity = currentCapacity - size;
    }

    public GameObject[] GetTurrets()
    {
        return turrets;
    }
}
