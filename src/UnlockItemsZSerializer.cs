/*
 * Captures an UnlockItems component's private lists isUnlocked and uiButtons, plus its inherited
 * groupID and autoSync, and writes them back in RestoreValues. The constructor reads through
 * reflection from the component stored under ZUID in the current group.
 */
using System.Collections.Generic;
using System.Reflection;
using System;

using UnityEngine;
using ZSerializer;

[System.Serializable]
public sealed class UnlockItemsZSerializer : ZSerializer.Internal.ZSerializer
{
    public System.Collections.Generic.List<bool> isUnlocked;
    public System.Collections.Generic.List<UnityEngine.GameObject> uiButtons;
    public int groupID;
    public bool autoSync;

    public UnlockItemsZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID) {
        UnityEngine.Object o = ZSerializer.ZSerialize.idMap[ZSerializer.ZSerialize.CurrentGroupID][ZUID];
        // Both lists are private, so they need NonPublic and Instance flags. The cast keeps the
        // same list reference, and later edits on the component show up in this snapshot.
        isUnlocked = (System.Collections.Generic.List<bool>)typeof(UnlockItems).GetField("isUnlocked", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        uiButtons = (System.Collections.Generic.List<UnityEngine.GameObject>)typeof(UnlockItems).GetField("uiButtons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        groupID = (int)typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        autoSync = (bool)typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    public override void RestoreValues(Component component) {
        // isUnlocked and uiButtons are restored as whole lists that replace the component's own.
        // Any correspondence between entries of the two lists is kept only if both come from the
        // same snapshot.
        typeof(UnlockItems).GetField("isUnlocked", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, isUnlocked);
        typeof(UnlockItems).GetField("uiButtons", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, uiButtons);
        // The base fields are written through PersistentMonoBehaviour, because UnlockItems' type
        // cannot see its base class's private fields.
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, groupID);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, autoSync);
    }
}
