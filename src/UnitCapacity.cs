using ZSerializer;
using UnityEngine;

/// <summary>
/// Fires the turrets while any unit is garrisoned, and releases the garrison when the building
/// goes away.
/// </summary>
public partial class UnitCapacity : PersistentMonoBehaviour
{
    [SerializeField] private int carryingCapacity;
    [SerializeField] private int currentCapacity;
    [SerializeField] private GameObject[] turrets;
    [SerializeField] private int garrisonDamage;
    private float timer = 0;

    private void OnDestroy()
    {
        // Releases the garrisoned units before the building goes away.
        foreach (GameObject unit in garrisonnedUnits)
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

        // Garrisoned units hold Movement and Attack.
        foreach(GameObject unit in garrisonnedUnits)
        {
            if (unit.gameObject != null)
            {
                unit.GetComponent<Movement>().SetTarget(null);
                unit.GetComponent<Movement>().SetTargetWithoutResetting(null);
                foreach (GameObject turret in turrets)
                {
                    if (turret != null)
                    {
                        // Called once per unit per turret each frame; the turret strikes on its own
                        // cooldown.
                        turret.GetComponent<Attack>().AttackGarrison(garrisonDamage);
                        // The shared sound is limited to once every 2 seconds.
                        if(timer >= 2)
                        {
                            FindObjectOfType<SFXManager>().PlayGameSoundEffect(7);
                            timer = 0;
                        }

                        if(turret.GetComponent<Attack>().HasTarget())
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
