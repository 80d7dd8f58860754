/*
 * Captures a UnitCapacity's private maxCapacity and its inherited groupID and autoSync, and puts
 * them back with RestoreValues. Every field is reached by reflection. The constructor reads from
 * the component stored under ZUID in the current group.
 */
using System.Reflection;
using System;

using UnityEngine;
using ZSerializer;

[System.Serializable]
public sealed class UnitCapacityZSerializer : ZSerializer.Internal.ZSerializer
{
    public int maxCapacity;
    public int groupID;
    public bool autoSync;

    public UnitCapacityZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID) {
        UnityEngine.Object o = ZSerializer.ZSerialize.idMap[ZSerializer.ZSerialize.CurrentGroupID][ZUID];
        // maxCapacity is non-public, so it needs NonPublic and Instance flags. Without them
        // GetField returns null and the call throws.
        maxCapacity = (int)typeof(UnitCapacity).GetField("maxCapacity", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        groupID = (int)typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        autoSync = (bool)typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    public override void RestoreValues(Component component) {
        // The unboxed int is boxed again by SetValue and written straight into the private field.
        typeof(UnitCapacity).GetField("maxCapacity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, maxCapacity);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, groupID);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, autoSync);
    }
}
