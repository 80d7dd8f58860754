/*
 * Captures a Pin's public hit count and its inherited groupID and autoSync, and writes them back
 * with RestoreValues. The live component is taken from the current group's map by ZUID.
 */
using System.Reflection;
using System;

using UnityEngine;
using ZSerializer;

[System.Serializable]
public sealed class PinZSerializer : ZSerializer.Internal.ZSerializer
{
    public int hits;
    public int groupID;
    public bool autoSync;

    public PinZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID) {
        UnityEngine.Object o = ZSerializer.ZSerialize.idMap[ZSerializer.ZSerialize.CurrentGroupID][ZUID];
        // hits is public, so the default GetField lookup finds it without binding flags.
        hits = (int)typeof(Pin).GetField("hits").GetValue(o);
        // Private base fields must be read through the PersistentMonoBehaviour type, because a
        // derived type's GetField does not return them.
        groupID = (int)typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        autoSync = (bool)typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    public override void RestoreValues(Component component) {
        typeof(Pin).GetField("hits").SetValue(component, hits);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, groupID);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, autoSync);
    }
}
