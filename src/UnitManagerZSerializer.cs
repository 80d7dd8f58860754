/*
 * Captures a UnitManager's four public lists and its inherited groupID and autoSync, and writes
 * them back with RestoreValues. The lists are units, Units, Boats and Enemies. The constructor
 * takes the live component from the current group's map by ZUID, and every field is read by name
 * through reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using System;

using UnityEngine;
using ZSerializer;

[System.Serializable]
public sealed class UnitManagerZSerializer : ZSerializer.Internal.ZSerializer
{
    /// <summary>
    /// units and Units are different fields. GetField matches names case-sensitively, so each name
    /// must match its field exactly.
    /// </summary>
    public System.Collections.Generic.List<UnitManager.TrainableUnits> units;
    public System.Collections.Generic.List<UnityEngine.GameObject> Units;
    public System.Collections.Generic.List<UnityEngine.GameObject> Boats;
    public System.Collections.Generic.List<UnityEngine.GameObject> Enemies;
    public int groupID;
    public bool autoSync;

    public UnitManagerZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID) {
        UnityEngine.Object o = ZSerializer.ZSerialize.idMap[ZSerializer.ZSerialize.CurrentGroupID][ZUID];
        // GetValue returns the list reference itself, not a copy. Until this snapshot is
        // serialized, changes to the component's lists also show up here.
        units = (System.Collections.Generic.List<UnitManager.TrainableUnits>)typeof(UnitManager).GetField("units").GetValue(o);
        Units = (System.Collections.Generic.List<UnityEngine.GameObject>)typeof(UnitManager).GetField("Units").GetValue(o);
        Boats = (System.Collections.Generic.List<UnityEngine.GameObject>)typeof(UnitManager).GetField("Boats").GetValue(o);
        Enemies = (System.Collections.Generic.List<UnityEngine.GameObject>)typeof(UnitManager).GetField("Enemies").GetValue(o);
        groupID = (int)typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        autoSync = (bool)typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    public override void RestoreValues(Component component) {
        // Restoring assigns these list objects to the component, which replaces any lists it held
        // before.
        typeof(UnitManager).GetField("units").SetValue(component, units);
        typeof(UnitManager).GetField("Units").SetValue(component, Units);
        typeof(UnitManager).GetField("Boats").SetValue(component, Boats);
        typeof(UnitManager).GetField("Enemies").SetValue(component, Enemies);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("groupID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, groupID);
        typeof(ZSerializer.PersistentMonoBehaviour).GetField("autoSync", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, autoSync);
    }
}
