using System;
using System.Reflection;
using UnityEngine;
using ZSerializer.Internal;

/// <summary>
/// PersistentMonoBehaviour stores the values to be serialized.
/// </summary>
[Serializable]
public sealed class InfantryZSerializer : ZSerializer.Internal.ZSerializer
{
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
    public InfantryZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
    {
        // The component is looked up by ZUID in the current group's id map, so the component must
        // be registered under CurrentGroupID when this serializer is built.
        Component component = ZSerializer.ZSerialize.idMap[ZSerializer.ZSerialize.CurrentGroupID][ZUID];
        // Reads PersistentMonoBehaviour's private fields through reflection. Renaming groupID or
        // autoSync makes GetField return null, which throws here.
        groupID = (int)typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        autoSync = (bool)typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
        
    }

    /// <summary>
    /// This function sets the fetched values back with the help of the component passed in the parameter.
    /// </summary>
    public override void RestoreValues(UnityEngine.Component component)
    {
        // Writes the same fields back through reflection, so the field names must match the ones
        // read in the constructor.
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, groupID);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, autoSync);
        
    }
}
