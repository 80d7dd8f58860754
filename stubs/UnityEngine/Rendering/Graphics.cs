// Stand-in for the Unity engine's graphics enums and types (UnityEngine.SkinQuality,
// MotionVectorGenerationMode, GraphicsBuffer.Target, UnityEngine.Rendering.*,
// UnityEngine.Experimental.Rendering.RayTracingMode) that the renderer serializer names, and the
// UnityEngine.Windows namespace.
using System;

namespace UnityEngine
{
    public enum SkinQuality
    {
        Auto,
        Bone1,
        Bone2,
        Bone4
    }

    public enum MotionVectorGenerationMode
    {
        Camera,
        Object,
        ForceNoMotion
    }

    // Only its Target flags are used (SkinnedMeshRenderer.vertexBufferTarget).
    public sealed class GraphicsBuffer
    {
        [Flags]
        public enum Target
        {
            Vertex = 1,
            Index = 2,
            Structured = 16,
            Raw = 32
        }

        private GraphicsBuffer()
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }

    public enum LightProbeUsage
    {
        Off,
        BlendProbes,
        UseProxyVolume,
        CustomProvided
    }

    public enum ReflectionProbeUsage
    {
        Off,
        BlendProbes,
        BlendProbesAndSkybox,
        Simple
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum RayTracingMode
    {
        Off,
        Static,
        DynamicTransform,
        DynamicGeometry
    }
}

namespace UnityEngine.Windows
{
    // src/ has `using UnityEngine.Windows;` (AgroRange, BuildingManager) but uses nothing from it;
    // this type only makes the namespace exist. Its name clashes with nothing the game uses.
    public static class WindowsNamespacePlaceholder
    {
    }
}
