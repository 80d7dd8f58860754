using System;
using System.Reflection;
using UnityEngine;
using ZSerializer.Internal;

/// <summary>
/// PersistentMonoBehaviour stores the values to be serialized.
/// </summary>
[Serializable]
public sealed class AttackZSerializer : ZSerializer.Internal.ZSerializer
{
    /// <summary>
    /// Stores the attackTarget.
    /// </summary>
    public UnityEngine.GameObject attackTarget;
    /// <summary>
    /// Stores the attackRange.
    /// </summary>
    public float attackRange;
    /// <summary>
    /// Stores the attackDamage.
    /// </summary>
    public int attackDamage;
    /// <summary>
    /// Stores the attackCooldown.
    /// </summary>
    public float attackCooldown;
    /// <summary>
    /// Stores the projectile.
    /// </summary>
    public UnityEngine.GameObject projectile;
    /// <summary>
    /// Stores the projectileHeight.
    /// </summary>
    public float projectileHeight;
    /// <summary>
    /// Stores the groupID.
    /// </summary>
    public int groupID;
    /// <summary>
    /// Stores the autoSync.
    /// </summary>
    public bool autoSync;

    /// <summary>
    /// This function fetches values from the component passed in the parameter.
    /// </summary>
    /// <param name="ZUID">ZUID of the component.</param>
    /// <param name="GOZUID">ZUID of the gameObject containing the component.</param>
    public AttackZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
    {
        // Resolves the live Attack component by ZUID in the current group's id map.
        Component component = ZSerializer.ZSerialize.idMap[ZSerializer.ZSerialize.CurrentGroupID][ZUID];
        // attackTarget and projectile are GameObject references that are copied here as
        // references, not by value.
        attackTarget = (UnityEngine.GameObject)typeof(global::Attack).GetField("attackTarget", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        attackRange = (float)typeof(global::Attack).GetField("attackRange", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        // Each cast must match the declared field type on Attack; for example, attackDamage is an
        // int, so storing it as a float would throw.
        attackDamage = (int)typeof(global::Attack).GetField("attackDamage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        attackCooldown = (float)typeof(global::Attack).GetField("attackCooldown", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        projectile = (UnityEngine.GameObject)typeof(global::Attack).GetField("projectile", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        projectileHeight = (float)typeof(global::Attack).GetField("projectileHeight", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        // The base class fields are stored so the group membership and auto-sync setting survive a
        // load.
        groupID = (int)typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        autoSync = (bool)typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);

    }

    /// <summary>
    /// This function sets the fetched values back with the help of the component passed in the parameter.
    /// </summary>
    public override void RestoreValues(UnityEngine.Component component)
    {
        // Values are restored field by field, in the same set of fields that the constructor read.
        typeof(global::Attack).GetField("attackTarget", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, attackTarget);
        typeof(global::Attack).GetField("attackRange", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, attackRange);
        typeof(global::Attack).GetField("attackDamage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, attackDamage);
        typeof(global::Attack).GetField("attackCooldown", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, attackCooldown);
        typeof(global::Attack).GetField("projectile", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, projectile);
        typeof(global::Attack).GetField("projectileHeight", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, projectileHeight);
        // groupID and autoSync are restored last, after the Attack-specific fields.
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, groupID);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, autoSync);

    }
}
