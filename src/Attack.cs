/*
 * Drives a unit's fighting: each frame it moves toward, faces and strikes its current target, with
 * strikes paced by a cooldown and the damage or projectile delayed to match the attack animation.
 * Targets arrive through SetTarget; buildings are approached at a surface point found by raycast,
 * other targets at their position. Melee units damage the target's Health directly, while units
 * with a projectile prefab fire only when a raycast reaches the target and otherwise keep
 * following it. AttackGarrison deals damage on a separate clock.
 */
using ZSerializer;
using UnityEngine;
using UnityEngine.EventSystems;

public class Attack : PersistentMonoBehaviour
{
    [SerializeField] private float attackRange = 5f;
    [SerializeField] private int attackDamage = 10;
    [SerializeField] private float attackCooldown = 4f;
    /// <summary>
    /// Null when idle; a destroyed target also compares equal to null under Unity's object
    /// comparison, so the unit falls idle and HasTarget returns false.
    /// </summary>
    [SerializeField] private GameObject attackTarget;

    private float timer;
    private HumanAnimation humanAnimation;
    private Movement movement;
    /// <summary>
    /// Delay between starting the attack animation and applying damage, read from HumanAnimation;
    /// it stays 0 without one, so damage is immediate.
    /// </summary>
    private float timeTillDamage;
    private MusicManager musicManager;
    private SFXManager sfxManager;
    /// <summary>
    /// Surface point on a building target, set only by FindNearestPointOnBuilding; range checks
    /// against buildings use it instead of the building's pivot.
    /// </summary>
    private Vector3 attackTargetPoint;
    private float nextGarrisonAttack;
    [SerializeField] private GameObject projectile;
    [SerializeField] private float projectileHeight;
    private void Awake()
    {
        musicManager = FindObjectOfType<MusicManager>();
        movement = GetComponent<Movement>();
        // A disabled Movement is treated as none, so the unit neither chases nor turns toward
        // targets.
        if (movement != null && movement.enabled == false)
        {
            movement = null;
        }
        humanAnimation = GetComponent<HumanAnimation>();
        sfxManager = GetComponent<SFXManager>();
        if (humanAnimation != null)
        {
            timeTillDamage = humanAnimation.GetTimeTillDamage();
        }
    }

    public override void OnPostLoad()
    {
        musicManager = FindObjectOfType<MusicManager>();
        movement = GetComponent<Movement>();
        if (movement != null && movement.enabled == false)
        {
            movement = null;
        }
        humanAnimation = GetComponent<HumanAnimation>();
        sfxManager = GetComponent<SFXManager>();
        if (humanAnimation != null)
        {
            timeTillDamage = humanAnimation.GetTimeTillDamage();
        }
    }

    private void Update()
    {
        // Counts up to the cooldown and stops there, so an attack is ready as soon as a target
        // comes into range.
        if (timer < attackCooldown)
        {
            timer += Time.deltaTime;
        }

        if (attackTarget != null)
        {
            musicManager.PlayActionMusic();
            // Building targets are ranged against attackTargetPoint, so the unit stops at the
            // surface the raycast found rather than at the building's centre.
            if (attackTarget.GetComponent<Building>() != null || attackTarget.GetComponent<EnemyBuilding>() != null)
            {
                if (Vector3.Distance(transform.position, attackTargetPoint) < attackRange)
                {
                    if (movement != null)
                    {
                        movement.SetTarget(null);
                    }
                    if (timer >= attackCooldown)
                    {
                        if (humanAnimation != null)
                        {
                            humanAnimation.PlayAttackAnimation();
                        }
                        // Damage is deferred by timeTillDamage through Invoke so it lands with the
                        // animation; the target may be gone by then, which AttackTarget checks.
                        Invoke("AttackTarget", timeTillDamage);
                        timer = 0f;
                    }
                }
                else
                {
                    if (movement != null)
                    {
                        movement.SetTarget(null);
                        movement.SetDestination(attackTargetPoint);
                    }
                }
            }
            else if (Vector3.Distance(transform.position, attackTarget.transform.position) < attackRange)
            {
                if (movement != null)
                {
                    // Turning depends on having Movement, so stationary attackers never rotate.
                    transform.LookAt(attackTarget.transform.position, Vector3.up);
                }
                if(projectile != null)
                {
                    // Ranged units without line of sight keep following the target; with sight, or
                    // when melee, they stop where they are.
                    if (CanSeeEnemy() == false)
                    {
                        if (movement != null)
                        {
                            movement.SetTarget(attackTarget);
                        }
                    }
                    else if(movement != null)
                    {
                        movement.SetTarget(null);
                    }
                }
                else if (movement != null)
                {
                    movement.SetTarget(null);
                }
                if (timer >= attackCooldown)
                {
                    if (humanAnimation != null)
                    {
                        if(projectile == null || (projectile != null && CanSeeEnemy()))
                        {
                            humanAnimation.PlayAttackAnimation();
                        }                        
                    }
                    // Invoke is still scheduled without sight; AttackTarget then re-checks sight
                    // and either fires or resumes following, and the cooldown restarts either way.
                    if(projectile != null && CanSeeEnemy() == false)
                    {
                        if (movement != null)
                        {
                            Debug.Log("movement target set to attacktarget");
                            movement.SetTarget(attackTarget);
                        }
                    }
                    Invoke("AttackTarget", timeTillDamage);
                    timer = 0f;
                }
            }
            else if (movement != null)
            {
                // Out of range, the unit chases the target itself; units without Movement just
                // wait.
                movement.SetTarget(attackTarget);
            }
        }
    }

    public void SetTarget(GameObject target)
    {
        attackTarget = target;
        if (target != null)
        {
            musicManager.PlayActionMusic();
            if (target.GetComponent<Building>() != null || target.GetComponent<EnemyBuilding>() != null)
            {
                FindNearestPointOnBuilding();
            }
        }
    }

    private void FindNearestPointOnBuilding()
    {
        RaycastHit[] hits;
        // RaycastAll has no guaranteed order, so the nearest matching hit is kept.
        hits = Physics.RaycastAll(transform.position, attackTarget.transform.position - transform.position);
        float nearestDistance = Mathf.Infinity;
        foreach (RaycastHit hit in hits)
        {
            // Only colliders on a direct child of the target count, as in CanSeeEnemy; with no
            // such hit, attackTargetPoint keeps its previous value.
            if (hit.collider.gameObject.transform.parent != null && hit.collider.gameObject.transform.parent.gameObject == attackTarget && hit.distance < nearestDistance)
            {
                nearestDistance = hit.distance;
                if (movement != null)
                {
                    movement.SetTarget(null);
                    movement.SetDestination(hit.point);
                }
                attackTargetPoint = hit.point;
            }
        }
    }

    private void AttackTarget()
    {
        if (projectile == null)
        {
            if (attackTarget != null)
            {
                // Before the strike, so a killing blow's StopActionMusic is not undone.
                musicManager.PlayActionMusic();
                attackTarget.GetComponent<Health>().LowerHealth(attackDamage, gameObject);
            }
            // The sound plays even when the target vanished before the delayed strike.
            if(sfxManager != null)
            {
                sfxManager.PlaySoundEffect(0);
            }            
        }
        else
        {
            Debug.Log("attack with projectile");
            if (CanSeeEnemy())
            {
                Debug.Log("projectile fired");
                // Spawned projectileHeight above the attacker's pivot with no rotation; the
                // Projectile component is given shooter and target.
                GameObject go = Instantiate(projectile, new Vector3(transform.position.x, transform.position.y + projectileHeight, transform.position.z), Quaternion.identity);
                go.GetComponent<Projectile>().SetShooter(gameObject);
                go.GetComponent<Projectile>().SetTarget(attackTarget);
            }
            else
            {
                if (movement != null)
                {
                    movement.SetTarget(attackTarget);
                }
            }
            
        }

    }

    private bool CanSeeEnemy()
    {
        if(attackTarget != null)
        {
            Ray ray = new Ray(transform.position, attackTarget.transform.position - transform.position);
            RaycastHit hit;
            // The ray ends at the target's pivot and skips layer 6; the first collider it meets
            // must be a child of the target, so an obstacle in between, or a collider on the
            // target object itself, means no sight.
            if (Physics.Raycast(ray, out hit, Vector3.Distance(transform.position, attackTarget.transform.position), ~(1 << 6)))
            {
                if (hit.collider.gameObject.transform.parent)
                {
                    if (hit.collider.gameObject.transform.parent.gameObject == attackTarget)
                    {
                        return true;
                    }
                    return false;
                }
                return false; // If enemy is not visable from attacker
            }
            return false;
        }
        return false;        
    }

    public bool HasTarget()
    {
        if (attackTarget != null)
        {
            return true;
        }
        return false;
    }

    public int GetAttackDamage()
    {
        return attackDamage;
    }

    public GameObject GetTarget()
    {
        return attackTarget;
    }

    /// <summary>
    /// A manned turret strikes its target with the garrison's damage once per cooldown, however
    /// often it is called in a frame.
    /// </summary>
    public void AttackGarrison(int damage)
    {
        // Uses Time.time and its own deadline instead of timer, so garrison strikes neither wait
        // for nor reset the regular attack cooldown.
        if (attackTarget != null && Time.time >= nextGarrisonAttack)
        {
            attackTarget.GetComponent<Health>().LowerHealth(damage, gameObject);
            nextGarrisonAttack = Time.time + attackCooldown;
        }
    }

}
