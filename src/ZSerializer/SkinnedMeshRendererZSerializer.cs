/*
 * Captures a SkinnedMeshRenderer's skinning, bounds, shadow, probe, sorting, lightmap and material
 * settings into public fields and writes them back later. The constructor resolves the live
 * component from ZSerialize.idMap under the current group and ZUID, copies each property and then
 * runs the OnSerialize hook registered for SkinnedMeshRenderer in ZSerializerSettings.
 * RestoreValues casts the given component, writes every field back and runs the OnDeserialize
 * hook. Both hooks receive this serializer after its fields are filled.
 */
using System;
using System.Linq;
using UnityEngine;
using ZSerializer.Internal;

#nullable disable

namespace ZSerializer {
  /// <summary>
  /// SkinnedMeshRenderer のシリアライザ
  /// </summary>
  [Serializable]
  public sealed class SkinnedMeshRendererZSerializer : global::ZSerializer.Internal.ZSerializer {
#region 変数
    public UnityEngine.SkinQuality quality;
public bool updateWhenOffscreen;
public bool forceMatrixRecalculationPerRender;
public UnityEngine.Transform rootBone;
public UnityEngine.Transform[] bones;
public UnityEngine.Mesh sharedMesh;
public bool skinnedMotionVectors;
public UnityEngine.GraphicsBuffer.Target vertexBufferTarget;
public UnityEngine.Bounds bounds;
public UnityEngine.Bounds localBounds;
public bool enabled;
public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode;
public bool receiveShadows;
public bool forceRenderingOff;
public bool staticShadowCaster;
public UnityEngine.MotionVectorGenerationMode motionVectorGenerationMode;
public UnityEngine.Rendering.LightProbeUsage lightProbeUsage;
public UnityEngine.Rendering.ReflectionProbeUsage reflectionProbeUsage;
public uint renderingLayerMask;
public int rendererPriority;
public UnityEngine.Experimental.Rendering.RayTracingMode rayTracingMode;
public string sortingLayerName;
public int sortingLayerID;
public int sortingOrder;
public bool allowOcclusionWhenDynamic;
public UnityEngine.GameObject lightProbeProxyVolumeOverride;
public UnityEngine.Transform probeAnchor;
public int lightmapIndex;
public int realtimeLightmapIndex;
public UnityEngine.Vector4 lightmapScaleOffset;
public UnityEngine.Vector4 realtimeLightmapScaleOffset;
public UnityEngine.Material[] sharedMaterials;
public UnityEngine.HideFlags hideFlags;
#endregion
    public SkinnedMeshRendererZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID) {
      // The group and ZUID must name a SkinnedMeshRenderer in idMap: for any other object, as
      // yields null and the first property read below throws NullReferenceException.
      SkinnedMeshRenderer component = ZSerialize.idMap[ZSerialize.CurrentGroupID][ZUID] as SkinnedMeshRenderer;

      quality = component.quality;
updateWhenOffscreen = component.updateWhenOffscreen;
forceMatrixRecalculationPerRender = component.forceMatrixRecalculationPerRender;
// rootBone, bones, sharedMesh and the other Unity object fields hold references, so a restore
// reattaches whatever those references point to at that time.
rootBone = component.rootBone;
bones = component.bones;
sharedMesh = component.sharedMesh;
skinnedMotionVectors = component.skinnedMotionVectors;
vertexBufferTarget = component.vertexBufferTarget;
bounds = component.bounds;
localBounds = component.localBounds;
enabled = component.enabled;
shadowCastingMode = component.shadowCastingMode;
receiveShadows = component.receiveShadows;
forceRenderingOff = component.forceRenderingOff;
staticShadowCaster = component.staticShadowCaster;
motionVectorGenerationMode = component.motionVectorGenerationMode;
lightProbeUsage = component.lightProbeUsage;
reflectionProbeUsage = component.reflectionProbeUsage;
renderingLayerMask = component.renderingLayerMask;
rendererPriority = component.rendererPriority;
rayTracingMode = component.rayTracingMode;
// The sorting layer is kept both by name and by ID; on restore the ID is written after the name,
// so it is the value that takes effect if the two disagree.
sortingLayerName = component.sortingLayerName;
sortingLayerID = component.sortingLayerID;
sortingOrder = component.sortingOrder;
allowOcclusionWhenDynamic = component.allowOcclusionWhenDynamic;
lightProbeProxyVolumeOverride = component.lightProbeProxyVolumeOverride;
probeAnchor = component.probeAnchor;
lightmapIndex = component.lightmapIndex;
realtimeLightmapIndex = component.realtimeLightmapIndex;
lightmapScaleOffset = component.lightmapScaleOffset;
realtimeLightmapScaleOffset = component.realtimeLightmapScaleOffset;
sharedMaterials = component.sharedMaterials;
hideFlags = component.hideFlags;

      // Only the first settings entry whose Type equals SkinnedMeshRenderer is used; with no such
      // entry, or no OnSerialize delegate on it, the null-conditionals skip the call.
      ZSerializerSettings.Instance.unityComponentDataList
        .FirstOrDefault(data => data.Type == typeof(SkinnedMeshRenderer))
        ?.OnSerialize?.Invoke(this, component);
    }

    public override void RestoreValues(Component component) {
      // A direct cast: a component of another type throws InvalidCastException here, before any
      // property is written.
      SkinnedMeshRenderer _component = (SkinnedMeshRenderer)component;

      _component.quality = quality;
_component.updateWhenOffscreen = updateWhenOffscreen;
_component.forceMatrixRecalculationPerRender = forceMatrixRecalculationPerRender;
_component.rootBone = rootBone;
_component.bones = bones;
_component.sharedMesh = sharedMesh;
_component.skinnedMotionVectors = skinnedMotionVectors;
_component.vertexBufferTarget = vertexBufferTarget;
_component.bounds = bounds;
_component.localBounds = localBounds;
_component.enabled = enabled;
_component.shadowCastingMode = shadowCastingMode;
_component.receiveShadows = receiveShadows;
_component.forceRenderingOff = forceRenderingOff;
_component.staticShadowCaster = staticShadowCaster;
_component.motionVectorGenerationMode = motionVectorGenerationMode;
_component.lightProbeUsage = lightProbeUsage;
_component.reflectionProbeUsage = reflectionProbeUsage;
_component.renderingLayerMask = renderingLayerMask;
_component.rendererPriority = rendererPriority;
_component.rayTracingMode = rayTracingMode;
_component.sortingLayerName = sortingLayerName;
_component.sortingLayerID = sortingLayerID;
_component.sortingOrder = sortingOrder;
_component.allowOcclusionWhenDynamic = allowOcclusionWhenDynamic;
_component.lightProbeProxyVolumeOverride = lightProbeProxyVolumeOverride;
_component.probeAnchor = probeAnchor;
_component.lightmapIndex = lightmapIndex;
_component.realtimeLightmapIndex = realtimeLightmapIndex;
_component.lightmapScaleOffset = lightmapScaleOffset;
_component.realtimeLightmapScaleOffset = realtimeLightmapScaleOffset;
// Assigning sharedMaterials reuses the saved Material assets themselves instead of creating
// per-renderer material instances.
_component.sharedMaterials = sharedMaterials;
_component.hideFlags = hideFlags;

      // The deserialize hook runs only after every property is restored, so it sees the component
      // in its saved state and can apply further changes.
      ZSerializerSettings.Instance.unityComponentDataList
        .FirstOrDefault(data => data.Type == typeof(SkinnedMeshRenderer))
        ?.OnDeserialize?.Invoke(this, component);
    }
  }
}
