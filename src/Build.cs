/*
 * Lets a builder unit walk to a construction site and, once within buildRange, add buildAmount to
 * its progress every buildCooldown seconds, each addition delayed to the swing of its animation.
 * The target is handed in through SetTarget and cleared by BuildingProgress when the site
 * completes.
 */
using ZSerializer;
using UnityEngine;

public class Build : PersistentMonoBehaviour
{
    [SerializeField] private float buildRange = 25f;
    [SerializeField] private int buildAmount = 10;
    private float buildCooldown = 2f;
    [SerializeField] private GameObject buildTarget;

    private float timer;
    private Movement movement;
    [SerializeField] private HumanAnimation humanAnimation;
    private float timeTillDamage;
    private SFXManager sFXManager;
    private void Start()
    {
        sFXManager = GetComponent<SFXManager>();
        movement = GetComponent<Movement>();
        humanAnimation = GetComponent<HumanAnimation>();
        if (humanAnimation != null)
        {
            timeTillDamage = humanAnimation.GetTimeTillDamage();
        }
    }

    public override void OnPostLoad()
    {
        sFXManager = GetComponent<SFXManager>();
        movement = GetComponent<Movement>();
        humanAnimation = GetComponent<HumanAnimation>();
        if (humanAnimation != null)
        {
            timeTillDamage = humanAnimation.GetTimeTillDamage();
        }
    }

    private void Update()
    {
        if (timer < buildCooldown)
        {
            timer += Time.deltaTime;
        }

        if (buildTarget != null)
        {
            if (Vector3.Distance(transform.position, buildTarget.transform.position) < buildRange)
            {
                transform.LookAt(buildTarget.transform.position, Vector3.up);
                // Movement is used without a null check here, so a builder needs a Movement
                // component.
                movement.SetTarget(null);
                if (timer >= buildCooldown)
                {
                    if (humanAnimation != null)
                    {
                        humanAnimation.PlayAttackAnimation();
                    }
                    // With buildAmount 10 against the site's 100 points, ten strikes finish it,
                    // taking at least about 20 seconds at the 2-second cooldown.
                    Invoke("ConstructBuilding", timeTillDamage);
                    timer = 0f;
                }
            }
            else
            {
                movement.SetTarget(buildTarget);
            }
        }
    }

    public void SetTarget(GameObject target)
    {
        buildTarget = target;
    }

    private void ConstructBuilding()
    {
        if (buildTarget != null)
        {
            buildTarget.GetComponent<BuildingProgress>().Build(buildAmount, gameObject);
        }        
        // The sound plays even when the site is already gone.
        sFXManager.PlaySoundEffect(2);
    }
}
