/*
 * Flies straight along its facing, deals damage on its first valid hit and then sticks to the
 * object it hit. SetShooter and SetTarget must be called after spawning. The target aims the
 * projectile once and enables flight, and the shooter decides which side can be hit and who is
 * credited with the damage. Hits are judged on the collider's parent: a shot from a Unit damages a
 * parent with Enemy, and a shot from an Enemy damages a parent with Unit. A coroutine started on
 * Start or load removes the projectile after 10 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using ZSerializer;
using UnityEngine;

public class Projectile : PersistentMonoBehaviour
{
    /// <summary>
    /// World units per second along transform.forward.
    /// </summary>
    [SerializeField] private float projectileSpeed = 10;
    private GameObject shooter;
    private GameObject target;
    /// <summary>
    /// 0 means the damage is taken from the Attack component on this object.
    /// </summary>
    [SerializeField] private int projectileDamage = 0;

    private void Start()
    {
        if(projectileDamage == 0)
        {
            projectileDamage = GetComponent<Attack>().GetAttackDamage();
        }
        StartCoroutine(DestroyProjectile());
    }

    public override void OnPostLoad()
    {
        if (projectileDamage == 0)
        {
            projectileDamage = GetComponent<Attack>().GetAttackDamage();
        }
        StartCoroutine(DestroyProjectile());
    }

    void Update()
    {
        if(target != null)
        {
            // The heading is set once in SetTarget, so the projectile does not turn to follow a
            // moving target.
            transform.position += projectileSpeed * Time.deltaTime * transform.forward;

        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        // Colliders on layer 6 are ignored.
        if(collider.gameObject.layer != 6)
        {
            Debug.Log("collision: " + collider.gameObject);

            // Only colliders with a parent are considered, since the Enemy, Unit and Health
            // components are read from the parent.
            if (collider.transform.parent != null)
            {
                if (collider.gameObject.transform.parent.GetComponent<Enemy>() != null)
                {
                    Debug.Log("collided object is an enemy");
                    // Needs a shooter to be set; an enemy shot at an enemy deals no damage.
                    if (shooter.GetComponent<Unit>() != null)
                    {
                        DealDamage(collider.transform.parent.gameObject);
                    }
                }

                if (collider.gameObject.transform.parent.GetComponent<Unit>() != null)
                {
                    Debug.Log("Collided object is a unit");
                    if (shooter.GetComponent<Enemy>() != null)
                    {
                        DealDamage(collider.transform.parent.gameObject);
                    }
                }
            }
        }
    }

    public void SetShooter(GameObject shooterObject)
    {
        shooter = shooterObject;
    }
    public void SetTarget(GameObject targetObject)
    {
        Debug.Log("Target set: " + targetObject.transform.position + ", object: " + targetObject);
        target = targetObject;
        // Aimed at the target's position at this moment, with world up as the up vector.
        transform.LookAt(target.transform.position, Vector3.up);
    }
    private void DealDamage(GameObject hitObject)
    {
        Debug.Log("Deal damage");
        // The hit object must have Health. The shooter is passed in, so the victim can fight back.
        hitObject.GetComponent<Health>().LowerHealth(projectileDamage, shooter);
        // Parenting to the victim makes the spent projectile ride along; removing the physics
        // components and disabling this script stops any further hits and flight.
        transform.parent = hitObject.transform;

        Destroy(GetComponent<Rigidbody>());
        Destroy(GetComponent<CapsuleCollider>());
        enabled = false;
    }

    IEnumerator DestroyProjectile()
    {
        Debug.Log("waiting to destory projectile");
        yield return new WaitForSeconds(10);
        Debug.Log("destroying projectile");
        // Also runs after a hit, since the disabled script keeps its coroutine, and it destroys
        // the whole object, which the component removal above does not.
        Destroy(this.gameObject);
    }
}
