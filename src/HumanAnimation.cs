/*
 * Wraps the object's Animator for the Attack trigger and the Running flag. It also exposes
 * timeTillDamage, the delay that other scripts wait between starting an attack animation and
 * applying its effect. Each play method fetches the Animator again if the cached one is missing.
 */
using ZSerializer;
using UnityEngine;

public class HumanAnimation : PersistentMonoBehaviour
{
    public Animator animator;
    /// <summary>
    /// In seconds; ResourceHarvesting uses it as the delay of its Invoke.
    /// </summary>
    [SerializeField] private float timeTillDamage;
    
    private void Awake()
    {
        AssignValues();
    }

    public override void OnPostLoad()
    {
        AssignValues();
    }

    private void AssignValues()
    {
        animator = GetComponent<Animator>();
    }

    public void PlayAttackAnimation()
    {
        if(animator == null)
        {
            AssignValues();
        }
        animator.SetTrigger("Attack");
    }

    public void PlayRunAnimation()
    {
        if (animator == null)
        {
            AssignValues();
        }
        animator.SetBool("Running", true);
    }

    public void StopRunAnimation()
    {
        if (animator == null)
        {
            AssignValues();
        }
        animator.SetBool("Running", false);
    }

    public float GetTimeTillDamage()
    {
        return timeTillDamage;
    }
}
