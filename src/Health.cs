/*
 * Tracks hit points and handles both damage and death. LowerHealth alerts a settlement, turns the
 * object on an attacker that is within 10 units, and, at zero health or below, takes the object
 * out of the manager lists. It then frees the attacker to look for a new foe, checks for a win or
 * loss, and destroys the object.
 */
using ZSerializer;
using UnityEngine;

public class Health : PersistentMonoBehaviour
{
    [SerializeField] private int health = 100;

    private UnitManager unitManager;
    private MusicManager musicManager;
    private BuildingManager buildingManager;

    private void Awake()
    {
        buildingManager = FindObjectOfType<BuildingManager>();
        musicManager = FindObjectOfType<MusicManager>();
        unitManager = FindObjectOfType<UnitManager>();
    }

    public override void OnPostLoad()
    {
        buildingManager = FindObjectOfType<BuildingManager>();
        musicManager = FindObjectOfType<MusicManager>();
        unitManager = FindObjectOfType<UnitManager>();
    }

    public void LowerHealth(int damage, GameObject attacker)
    {
        if (GetComponent<Settlement>() != null)
        {
            GetComponent<Settlement>().ShowAlert();
        }
        // No lower bound is applied, so health can go below zero.
        health -= damage;
        Debug.Log(damage.ToString() + " Health lowered by attacker: " + attacker.name + " new health:  " + health.ToString());

        // Only attackers closer than 10 units draw a counterattack; farther ones do not change
        // this object's targets.
        if(Vector3.Distance(transform.position, attacker.transform.position) < 10)
        {
            if (gameObject.GetComponent<Attack>())
            {
                gameObject.GetComponent<Attack>().SetTarget(attacker);
            }

            if (gameObject.GetComponent<Movement>())
            {
                gameObject.GetComponent<Movement>().SetTarget(attacker);
            }
        }

        if (health <= 0)
        {
            if (GetComponent<SFXManager>() != null)
            {
                GetComponent<SFXManager>().PlayGameSoundEffect(4);
            }

            // Leaves the lists first, so the attacker's next foe is another object.
            unitManager.RemoveFromAllLists(gameObject);
            buildingManager.RemoveFromAllLists(gameObject);

            // Clears the attacker's targets and makes it scan for enemies again. The attacker
            // needs Attack, Movement and AgroRange.
            attacker.GetComponent<Attack>().SetTarget(null);
            attacker.GetComponent<Movement>().SetTarget(null);
            attacker.GetComponent<AgroRange>().CheckForEnemies();
            musicManager.StopActionMusic();

            // Checked on every death. Because the lists were updated above, the death of the last
            // enemy settlement brings this count to 0.
            if (buildingManager.EnemySettlement.Count == 0)
            {
                FindObjectOfType<EndGame>().WinGame();
            }

            // Any object with a Settlement component ends the game as a loss when it dies.
            if (GetComponent<Settlement>() != null)
            {
                FindObjectOfType<EndGame>().LoseGame();
            }

            Destroy(gameObject);
        }
    }
}
