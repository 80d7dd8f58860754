using System;
using System.Reflection;
using UnityEngine;
using ZSerializer.Internal;

/// <summary>
/// PersistentMonoBehaviour stores the values to be serialized.
/// </summary>
[Serializable]
public sealed class AgroRangeZSerializer : ZSerializer.Internal.ZSerializer
{
    /// <summary>
    /// Stores the agroRange.
    /// </summary>
    public float agroRange;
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
    public AgroRangeZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
    {
        // The component is looked up by ZUID under the current group, the same way as in the other
        // serializers.
        Component component = ZSerializer.ZSerialize.idMap[ZSerializer.ZSerialize.CurrentGroupID][ZUID];
        // AgroRange's private field is read by name; if the field is renamed, GetField returns
        // null and this throws.
        agroRange = (float)typeof(global::AgroRange).GetField("agroRange", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        // The base class fields groupID and autoSync are captured along with the component's own
        // data.
        groupID = (int)typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        autoSync = (bool)typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        
    }

    /// <summary>
    /// This function sets the fetched values back with the help of the component passed in the parameter.
    /// </summary>
    public override void RestoreValues(UnityEngine.Component component)
    {
        // Field names and types must match the ones read in the constructor, or SetValue throws.
        typeof(global::AgroRange).GetField("agroRange", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, agroRange);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, groupID);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, autoSync);
        
    }
}
