/*
 * Captures only the groupID and autoSync that a Unit inherits, and writes them back in
 * RestoreValues.
 */
using System.Reflection;
using System;

using UnityEngine;
using ZSerializer;

[System.Serializable]
public sealed class UnitZSerializer : ZSerializer.Internal.ZSerializer
{
    public int groupID;
    public bool autoSync;

    /// <summary>
    /// The component is fetched from the current group's map by ZUID, so the group and ID must be
    /// registered before construction.
    /// </summary>
    public UnitZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID) {
        UnityEngine.Object o = ZSerializer.ZSerialize.idMap[ZSerializer.ZSerialize.CurrentGroupID][ZUID];
        // The fields are private to PersistentMonoBehaviour, so the lookup goes through that type
        // with NonPublic and Instance flags.
        groupID = (int)typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        autoSync = (bool)typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    public override void RestoreValues(Component component) {
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, groupID);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, autoSync);
    }
}
