// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and SortingLayer (Unity
// engine): nothing is drawn; a renderer keeps its materials, its property block (so the last
// colour a script set can be read back) and its settings as plain state.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public bool forceRenderingOff;
        public bool staticShadowCaster;
        public MotionVectorGenerationMode motionVectorGenerationMode = MotionVectorGenerationMode.Object;
        public LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public uint renderingLayerMask = 1;
        public int rendererPriority;
        public Experimental.Rendering.RayTracingMode rayTracingMode = Experimental.Rendering.RayTracingMode.DynamicTransform;
        public int sortingLayerID;
        public int sortingOrder;
        public bool allowOcclusionWhenDynamic = true;
        public GameObject lightProbeProxyVolumeOverride;
        public Transform probeAnchor;
        public int lightmapIndex = -1;
        public int realtimeLightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
        public Vector4 realtimeLightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
        // Bounds in the object's own space (the mesh's); world bounds follow the transform.
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
        private Material[] materialList = new Material[0];
        [NonSerialized] private bool materialsInstanced;
        [NonSerialized] private Bounds? boundsOverride;
        [NonSerialized] private MaterialPropertyBlock propertyBlock;

        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }

        // World-space box: the local bounds moved and scaled by the transform, unless a script set
        // the bounds itself.
        public Bounds bounds
        {
            get
            {
                if (boundsOverride.HasValue)
                {
                    return boundsOverride.Value;
                }
                Vector3 scale = transform.lossyScale;
                Vector3 size = localBounds.size;
                return new Bounds(transform.TransformPoint(localBounds.center),
                    new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)));
            }
            set { boundsOverride = value; }
        }

        public Material sharedMaterial
        {
            get { return materialList.Length > 0 ? materialList[0] : null; }
            set
            {
                if (materialList.Length == 0)
                {
                    materialList = new Material[1];
                }
                materialList[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])materialList.Clone(); }
            set { materialList = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // The engine gives each renderer its own copies of its materials on first access.
        public Material material
        {
            get { return materials.Length > 0 ? materialList[0] : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                if (!materialsInstanced)
                {
                    materialsInstanced = true;
                    for (int i = 0; i < materialList.Length; i++)
                    {
                        materialList[i] = materialList[i] == null ? null : new Material(materialList[i]);
                    }
                }
                return (Material[])materialList.Clone();
            }
            set { sharedMaterials = value; }
        }

        // Fills `properties` with the renderer's block (emptied when it has none).
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyFrom(propertyBlock);
        }

        // Keeps a copy of the block; null removes it.
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                propertyBlock = null;
                return;
            }
            propertyBlock = new MaterialPropertyBlock();
            propertyBlock.CopyFrom(properties);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public SkinQuality quality;
        public bool updateWhenOffscreen;
        public bool forceMatrixRecalculationPerRender;
        public Transform rootBone;
        public Transform[] bones = new Transform[0];
        public Mesh sharedMesh;
        public bool skinnedMotionVectors = true;
        public GraphicsBuffer.Target vertexBufferTarget = GraphicsBuffer.Target.Vertex;
    }

    // Sorting layers by name and id; "Default" is 0, and a name used for the first time becomes
    // the next layer (the project's layer list).
    public struct SortingLayer
    {
        private static readonly List<string> names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            int index = names.IndexOf(name ?? "Default");
            if (index < 0)
            {
                names.Add(name);
                index = names.Count - 1;
            }
            return index;
        }

        public static string IDToName(int id)
        {
            return id >= 0 && id < names.Count ? names[id] : "";
        }
    }
}
