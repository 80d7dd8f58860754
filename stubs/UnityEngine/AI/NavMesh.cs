// Stand-in for UnityEngine.AI.NavMesh, NavMeshHit and NavMeshPath (Unity engine): the baked navmesh
// is a set of flat walkable rectangles that the scene registers (area 0, "Walkable").
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }

    /// <summary>A straight path; ToString is the type's name, as in the engine.</summary>
    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = Array.Empty<Vector3>();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        private static readonly List<(Vector3 center, Vector2 size)> areas = new List<(Vector3, Vector2)>();

        /// <summary>Host API: a walkable rectangle in XZ at center.y; size.x along X, size.y along Z.</summary>
        public static void AddWalkableArea(Vector3 center, Vector2 size)
        {
            areas.Add((center, size));
        }

        public static void ClearAreas()
        {
            areas.Clear();
        }

        public static int GetAreaFromName(string areaName)
        {
            switch (areaName)
            {
                case "Walkable": return 0;
                case "Not Walkable": return 1;
                case "Jump": return 2;
                default: return -1;
            }
        }

        /// <summary>Nearest walkable point within maxDistance (areas are all area 0).</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, distance = float.PositiveInfinity };
            if ((areaMask & 1) == 0 || !Nearest(sourcePosition, out Vector3 p))
            {
                return false;
            }
            float d = Vector3.Distance(sourcePosition, p);
            if (d > maxDistance)
            {
                return false;
            }
            hit = new NavMeshHit { position = p, normal = Vector3.up, distance = d, mask = 1, hit = true };
            return true;
        }

        /// <summary>The closest point of any walkable rectangle; false when none is registered.</summary>
        internal static bool Nearest(Vector3 p, out Vector3 nearest)
        {
            nearest = p;
            float best = float.PositiveInfinity;
            foreach (var (c, s) in areas)
            {
                Vector3 q = new Vector3(
                    Math.Clamp(p.x, c.x - s.x * 0.5f, c.x + s.x * 0.5f),
                    c.y,
                    Math.Clamp(p.z, c.z - s.y * 0.5f, c.z + s.y * 0.5f));
                float d = (q - p).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    nearest = q;
                }
            }
            return best < float.PositiveInfinity;
        }

        /// <summary>True when p lies over a walkable rectangle within the height tolerance.</summary>
        internal static bool IsOnMesh(Vector3 p, float tolerance)
        {
            foreach (var (c, s) in areas)
            {
                if (MathF.Abs(p.x - c.x) <= s.x * 0.5f && MathF.Abs(p.z - c.z) <= s.y * 0.5f
                    && MathF.Abs(p.y - c.y) <= tolerance)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
