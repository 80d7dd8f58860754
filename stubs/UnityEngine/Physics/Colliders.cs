// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider and MeshCollider
// (Unity engine): each shape is a local box (spheres stay spheres) placed in the world by its
// transform; physics queries and contact tests use these world shapes.
using System;

namespace UnityEngine
{
    [Flags]
    public enum MeshColliderCookingOptions
    {
        None = 0,
        CookForFasterSimulation = 2,
        EnableMeshCleaning = 4,
        WeldColocatedVertices = 8,
        UseFastMidphase = 16
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public bool hasModifiableContacts { get; set; }
        public bool providesContacts { get; set; }
        public int layerOverridePriority { get; set; }
        public LayerMask excludeLayers { get; set; }
        public LayerMask includeLayers { get; set; }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>World-space axis-aligned box around the shape.</summary>
        public Bounds bounds => WorldBounds();

        /// <summary>The shape as a box in the collider's local space.</summary>
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
        }

        /// <summary>
        /// Computed even when the collider is disabled or its object inactive, whereas Unity's
        /// bounds is then an empty box.
        /// </summary>
        internal virtual Bounds WorldBounds()
        {
            LocalBox(out Vector3 c, out Vector3 s);
            Vector3 h = s * 0.5f;
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y,
                    (i & 4) == 0 ? -h.z : h.z);
                Vector3 w = transform.TransformPoint(corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }

        /// <summary>Ray (unit direction) against the shape; a ray starting inside does not hit.</summary>
        internal virtual bool RayTest(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            // Every shape but the sphere is hit as this axis-aligned world box, so a rotated box
            // or capsule is hit over a larger region than in Unity, which tests the oriented
            // shape.
            Bounds b = bounds;
            return Physics.RayBox(origin, dir, b.min, b.max, out distance, out normal);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
            }
        }

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = Vector3.one * (2f * radius);
        }

        internal override Bounds WorldBounds()
        {
            return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));
        }

        internal override bool RayTest(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 m = origin - c;
            float b = Vector3.Dot(m, dir);
            float k = Vector3.Dot(m, m) - r * r;
            if (k <= 0f || b > 0f)
            {
                return false;
            }
            float disc = b * b - k;
            if (disc < 0f)
            {
                return false;
            }
            distance = -b - MathF.Sqrt(disc);
            normal = (origin + dir * distance - c).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>Axis of the capsule: 0 X, 1 Y, 2 Z.</summary>
        public int direction { get; set; } = 1;

        /// <summary>
        /// The capsule's rounded ends count as square corners here, unlike Unity's capsule.
        /// </summary>
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            float d = 2f * radius;
            float len = MathF.Max(height, d);
            s = new Vector3(direction == 0 ? len : d, direction == 1 ? len : d, direction == 2 ? len : d);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        public MeshColliderCookingOptions cookingOptions { get; set; } =
            MeshColliderCookingOptions.CookForFasterSimulation | MeshColliderCookingOptions.EnableMeshCleaning
            | MeshColliderCookingOptions.WeldColocatedVertices | MeshColliderCookingOptions.UseFastMidphase;

        /// <summary>The mesh's bounds, or a unit box when there is no mesh.</summary>
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            // A mesh is treated as its bounds box rather than its triangles, and with no mesh this
            // still gives a unit box, whereas Unity's mesh collider then has no shape.
            if (sharedMesh != null)
            {
                Bounds b = sharedMesh.bounds;
                c = b.center;
                s = b.size;
            }
            else
            {
                c = Vector3.zero;
                s = Vector3.one;
            }
        }
    }
}
