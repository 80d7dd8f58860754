/*
 * Stores and restores only the groupID and autoSync fields that a BallMover inherits. It reads
 * them by reflection from the component registered under ZUID in the current group.
 */
using System.Reflection;
using System;

using UnityEngine;
using ZSerializer;

[System.Serializable]
public sealed class BallMoverZSerializer : ZSerializer.Internal.ZSerializer
{
    public int groupID;
    public bool autoSync;

    /// <summary>
    /// The object must already be in the current group's idMap under this ZUID before the
    /// constructor runs.
    /// </summary>
    public BallMoverZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID) {
        UnityEngine.Object o = ZSerializer.ZSerialize.idMap[ZSerializer.ZSerialize.CurrentGroupID][ZUID];
        // These fields are private to the base class, so they are looked up on
        // PersistentMonoBehaviour rather than on BallMover.
        groupID = (int)typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        autoSync = (bool)typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    public override void RestoreValues(Component component) {
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, groupID);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, autoSync);
    }
}
