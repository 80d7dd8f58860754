/*
 * Copies an Anchor's state into public fields and writes it back later, using reflection to reach
 * private fields. The constructor finds the live component by ZUID in the current group's map and
 * reads nodeTransform, position, groupID and autoSync. RestoreValues writes the same four values
 * onto the component it is given.
 */
using System.Reflection;
using System;

using UnityEngine;
using ZSerializer;

[System.Serializable]
public sealed class AnchorZSerializer : ZSerializer.Internal.ZSerializer
{
    public Transform nodeTransform;
    public Vector3 position;
    public int groupID;
    public bool autoSync;

    /// <summary>
    /// If a field is renamed, GetField returns null and the following GetValue call throws a
    /// NullReferenceException.
    /// </summary>
    public AnchorZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID) {
        UnityEngine.Object o = ZSerializer.ZSerialize.idMap[ZSerializer.ZSerialize.CurrentGroupID][ZUID];
        nodeTransform = (Transform)typeof(Anchor).GetField("nodeTransform").GetValue(o);
        position = (Vector3)typeof(Anchor).GetField("position", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        // groupID and autoSync are private to the base class, so they are looked up on
        // PersistentMonoBehaviour. Reflection on Anchor does not return a base class's private
        // fields.
        groupID = (int)typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        autoSync = (bool)typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    public override void RestoreValues(Component component) {
        // Values are written in the same order and under the same names as the constructor reads
        // them.
        typeof(Anchor).GetField("nodeTransform").SetValue(component, nodeTransform);
        typeof(Anchor).GetField("position", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, position);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, groupID);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, autoSync);
    }
}
