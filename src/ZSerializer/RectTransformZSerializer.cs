/*
 * Captures a RectTransform's layout and transform state into public fields and writes it back
 * later. The constructor finds the live component in ZSerialize.idMap under the current group and
 * the given ZUID, copies each property, then runs the OnSerialize hook registered for
 * RectTransform in ZSerializerSettings, if any. RestoreValues writes the fields back in a fixed
 * order and then runs the matching OnDeserialize hook, so both hooks see this object with its
 * fields filled.
 */
using System;
using System.Linq;
using UnityEngine;
using ZSerializer.Internal;

#nullable disable

namespace ZSerializer {
  /// <summary>
  /// RectTransform のシリアライザ
  /// </summary>
  [Serializable]
  public sealed class RectTransformZSerializer : global::ZSerializer.Internal.ZSerializer {
#region 変数
    public UnityEngine.Vector2 anchorMin;
public UnityEngine.Vector2 anchorMax;
public UnityEngine.Vector2 anchoredPosition;
public UnityEngine.Vector2 sizeDelta;
public UnityEngine.Vector2 pivot;
public UnityEngine.Vector3 anchoredPosition3D;
public UnityEngine.Vector2 offsetMin;
public UnityEngine.Vector2 offsetMax;
public UnityEngine.Vector3 position;
public UnityEngine.Vector3 localPosition;
public UnityEngine.Vector3 eulerAngles;
public UnityEngine.Vector3 localEulerAngles;
public UnityEngine.Vector3 right;
public UnityEngine.Vector3 up;
public UnityEngine.Vector3 forward;
public UnityEngine.Quaternion rotation;
public UnityEngine.Quaternion localRotation;
public UnityEngine.Vector3 localScale;
public UnityEngine.Transform parent;
public bool hasChanged;
public int hierarchyCapacity;
public UnityEngine.HideFlags hideFlags;
#endregion
    public RectTransformZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID) {
      // The group and ZUID must name a RectTransform in idMap: for any other object, as yields
      // null and the first property read below throws NullReferenceException.
      RectTransform component = ZSerialize.idMap[ZSerialize.CurrentGroupID][ZUID] as RectTransform;

      anchorMin = component.anchorMin;
anchorMax = component.anchorMax;
anchoredPosition = component.anchoredPosition;
sizeDelta = component.sizeDelta;
pivot = component.pivot;
anchoredPosition3D = component.anchoredPosition3D;
offsetMin = component.offsetMin;
offsetMax = component.offsetMax;
position = component.position;
localPosition = component.localPosition;
eulerAngles = component.eulerAngles;
localEulerAngles = component.localEulerAngles;
right = component.right;
up = component.up;
forward = component.forward;
rotation = component.rotation;
localRotation = component.localRotation;
localScale = component.localScale;
parent = component.parent;
hasChanged = component.hasChanged;
hierarchyCapacity = component.hierarchyCapacity;
hideFlags = component.hideFlags;

      ZSerializerSettings.Instance.unityComponentDataList
        .FirstOrDefault(data => data.Type == typeof(RectTransform))
        ?.OnSerialize?.Invoke(this, component);
    }

    public override void RestoreValues(Component component) {
      RectTransform _component = (RectTransform)component;

      _component.anchorMin = anchorMin;
_component.anchorMax = anchorMax;
_component.anchoredPosition = anchoredPosition;
_component.sizeDelta = sizeDelta;
_component.pivot = pivot;
_component.anchoredPosition3D = anchoredPosition3D;
_component.offsetMin = offsetMin;
_component.offsetMax = offsetMax;
// Position, rotation and direction properties overlap, so each later write replaces earlier ones:
// localPosition overrides position, and localRotation, written last of the rotation group, decides
// the final rotation.
_component.position = position;
_component.localPosition = localPosition;
_component.eulerAngles = eulerAngles;
_component.localEulerAngles = localEulerAngles;
_component.right = right;
_component.up = up;
_component.forward = forward;
_component.rotation = rotation;
_component.localRotation = localRotation;
_component.localScale = localScale;
// Reparenting comes after the local values, and the Transform.parent setter keeps the world pose,
// so local values can shift when the saved parent differs from the current one.
_component.parent = parent;
// Written after all other transform changes so the saved flag replaces the one those writes set.
_component.hasChanged = hasChanged;
_component.hierarchyCapacity = hierarchyCapacity;
_component.hideFlags = hideFlags;

      ZSerializerSettings.Instance.unityComponentDataList
        .FirstOrDefault(data => data.Type == typeof(RectTransform))
        ?.OnDeserialize?.Invoke(this, component);
    }
  }
}
