// Stand-in for UnityEngine.Physics, RaycastHit and Collision (Unity engine): raycasts against the
// world shapes of enabled colliders on active scene objects, and the physics step (bodies move,
// overlapping pairs get OnTrigger*/OnCollision* messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    /// <summary>What one side of a contact learns about the other side.</summary>
    public class Collision
    {
        internal Collision(Collider other, Rigidbody otherBody, Vector3 relativeVelocity)
        {
            collider = other;
            rigidbody = otherBody;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public Vector3 relativeVelocity { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (RaycastHit h in Cast(origin, direction, maxDistance, layerMask))
            {
                if (!found || h.distance < hitInfo.distance)
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask);
        }

        /// <summary>Every hit along the ray, in no particular order (collider order).</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, maxDistance, layerMask).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
        }

        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-8f)
            {
                return hits;
            }
            Vector3 dir = direction / len;
            foreach (Collider c in Engine.ActiveComponents<Collider>())
            {
                if (c == null || !c.enabled || (c.isTrigger && !queriesHitTriggers))
                {
                    continue;
                }
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (c.RayTest(origin, dir, out float t, out Vector3 n) && t <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c });
                }
            }
            return hits;
        }

        /// <summary>Slab test of a ray against a box; false when the ray starts inside or on it.</summary>
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            float[] os = { o.x, o.y, o.z };
            float[] ds = { d.x, d.y, d.z };
            float[] mins = { min.x, min.y, min.z };
            float[] maxs = { max.x, max.y, max.z };
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            int axis = -1;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i];
                float t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                far = MathF.Min(far, t2);
                if (near > far)
                {
                    return false;
                }
            }
            if (axis < 0 || near <= 0f)
            {
                return false;
            }
            distance = near;
            float s = ds[axis] > 0f ? -1f : 1f;
            normal = new Vector3(axis == 0 ? s : 0f, axis == 1 ? s : 0f, axis == 2 ? s : 0f);
            return true;
        }

        // ---- the physics step ----

        private sealed class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        private static Dictionary<(int, int), Contact> contacts;

        /// <summary>
        /// One step: non-kinematic bodies move, then overlapping collider pairs (one side with a
        /// Rigidbody, not both under the same one) get Enter/Stay/Exit messages.
        /// </summary>
        public static void Simulate(float step)
        {
            // Bodies pass through each other, because an overlap here only produces messages.
            // Unity also pushes overlapping dynamic bodies apart.
            foreach (Rigidbody body in Engine.ActiveComponents<Rigidbody>())
            {
                if (body != null)
                {
                    body.Step(step);
                }
            }

            List<(Collider c, Rigidbody body, Bounds b)> shapes = new List<(Collider, Rigidbody, Bounds)>();
            foreach (Collider c in Engine.ActiveComponents<Collider>())
            {
                if (c == null || !c.enabled)
                {
                    continue;
                }
                Rigidbody body = c.attachedRigidbody;
                if (body != null && !body.detectCollisions)
                {
                    continue;
                }
                shapes.Add((c, body, c.bounds));
            }

            Dictionary<(int, int), Contact> now = new Dictionary<(int, int), Contact>();
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    var p = shapes[i];
                    var q = shapes[j];
                    // A pair is checked whenever either side has a Rigidbody, kinematic or not, so
                    // kinematic bodies touching static colliders or other kinematic bodies get
                    // OnCollision messages here, which Unity does not send. Layer collision
                    // settings are not consulted either, unlike Unity's layer collision matrix.
                    if ((p.body == null && q.body == null) || (p.body != null && ReferenceEquals(p.body, q.body)))
                    {
                        continue;
                    }
                    if (!Overlap(p.c, p.b, q.c, q.b))
                    {
                        continue;
                    }
                    int ia = p.c.GetInstanceID();
                    int ib = q.c.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    now[key] = new Contact { a = p.c, b = q.c, trigger = p.c.isTrigger || q.c.isTrigger };
                }
            }

            Dictionary<(int, int), Contact> before = contacts ?? new Dictionary<(int, int), Contact>();
            contacts = now;
            foreach (var kv in now)
            {
                bool persisting = before.TryGetValue(kv.Key, out Contact old) && old.trigger == kv.Value.trigger;
                if (!persisting)
                {
                    Notify(kv.Value, "Enter");
                }
                else if (!kv.Value.trigger)
                {
                    // Only non-trigger pairs get a Stay message in this stub, while Unity also
                    // sends OnTriggerStay on each step that a trigger overlap lasts.
                    Notify(kv.Value, "Stay");
                }
            }
            HashSet<Collider> inScene = null;
            foreach (var kv in before)
            {
                // A pair whose side was destroyed (or left with its scene) ends silently, as in the engine.
                if (now.ContainsKey(kv.Key) || kv.Value.a == null || kv.Value.b == null)
                {
                    continue;
                }
                inScene ??= new HashSet<Collider>(Engine.AllComponents<Collider>(true));
                if (inScene.Contains(kv.Value.a) && inScene.Contains(kv.Value.b))
                {
                    Notify(kv.Value, "Exit");
                }
            }
        }

        private static void Notify(Contact contact, string phase)
        {
            Deliver(contact.a, contact.b, contact.trigger, phase);
            Deliver(contact.b, contact.a, contact.trigger, phase);
        }

        /// <summary>Sends to the collider's object and, if different, its Rigidbody's object.</summary>
        private static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            if (self == null || other == null)
            {
                return;
            }
            string method = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Rigidbody selfBody = self.attachedRigidbody;
            object arg = other;
            if (!trigger)
            {
                Rigidbody otherBody = other.attachedRigidbody;
                Vector3 v1 = selfBody != null ? selfBody.velocity : Vector3.zero;
                Vector3 v2 = otherBody != null ? otherBody.velocity : Vector3.zero;
                arg = new Collision(other, otherBody, v2 - v1);
            }
            GameObject go = self.gameObject;
            if (go.activeInHierarchy)
            {
                Engine.SendToObject(go, method, arg);
            }
            if (selfBody != null && selfBody.gameObject != go && selfBody.gameObject.activeInHierarchy)
            {
                Engine.SendToObject(selfBody.gameObject, method, arg);
            }
        }

        /// <summary>Boxes overlap strictly (touching is no contact); spheres are tested as spheres.</summary>
        private static bool Overlap(Collider a, Bounds ba, Collider b, Bounds bb)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                float r = sa.WorldRadius + sb.WorldRadius;
                return (sa.WorldCenter - sb.WorldCenter).sqrMagnitude < r * r;
            }
            if (a is SphereCollider s1)
            {
                return SphereBox(s1, bb);
            }
            if (b is SphereCollider s2)
            {
                return SphereBox(s2, ba);
            }
            // Every collider that is not a sphere is compared by its axis-aligned world bounds, so
            // a rotated box or any other shape counts as its enclosing box. Unity tests the
            // collider's actual shape.
            Vector3 amin = ba.min, amax = ba.max, bmin = bb.min, bmax = bb.max;
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y
                && amin.z < bmax.z && bmin.z < amax.z;
        }

        private static bool SphereBox(SphereCollider s, Bounds box)
        {
            Vector3 c = s.WorldCenter;
            Vector3 closest = Vector3.Min(Vector3.Max(c, box.min), box.max);
            float r = s.WorldRadius;
            return (closest - c).sqrMagnitude < r * r;
        }
    }
}
