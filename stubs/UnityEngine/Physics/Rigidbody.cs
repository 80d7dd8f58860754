// Stand-in for UnityEngine.Rigidbody (Unity engine): a point body that integrates velocity, forces
// and gravity each physics step; no collision response, no rotation. Its other settings are plain.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezePosition = 14,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous,
        ContinuousDynamic,
        ContinuousSpeculative
    }

    public enum RigidbodyInterpolation
    {
        None,
        Interpolate,
        Extrapolate
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public class Rigidbody : Component
    {
        // Motion state is not copied by Instantiate.
        [NonSerialized] private Vector3 velocityValue;
        [NonSerialized] private Vector3 angularVelocityValue;
        [NonSerialized] private Vector3 pendingForce;
        private float massValue = 1f;

        public Vector3 velocity { get => velocityValue; set => velocityValue = value; }
        public Vector3 angularVelocity { get => angularVelocityValue; set => angularVelocityValue = value; }
        public float mass { get => massValue; set => massValue = MathF.Max(value, 1e-7f); }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float maxDepenetrationVelocity { get; set; } = 1e32f;
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public bool automaticCenterOfMass { get; set; } = true;
        public Vector3 centerOfMass { get; set; }
        public bool automaticInertiaTensor { get; set; } = true;
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
        public bool detectCollisions { get; set; } = true;
        public RigidbodyInterpolation interpolation { get; set; }
        public int solverIterations { get; set; } = 6;
        public int solverVelocityIterations { get; set; } = 1;
        public float sleepThreshold { get; set; } = 0.005f;
        public float maxAngularVelocity { get; set; } = 7f;
        public float maxLinearVelocity { get; set; } = 1e16f;
        public LayerMask excludeLayers { get; set; }
        public LayerMask includeLayers { get; set; }

        private const RigidbodyConstraints Rotation = RigidbodyConstraints.FreezeRotation;

        /// <summary>Shorthand for the three rotation constraints.</summary>
        public bool freezeRotation
        {
            get => (constraints & Rotation) == Rotation;
            set => constraints = value ? constraints | Rotation : constraints & ~Rotation;
        }

        /// <summary>
        /// Setting position moves the transform at once in this stub. Unity applies a Rigidbody's
        /// new position at the next physics step.
        /// </summary>
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingForce += force; break;
                case ForceMode.Acceleration: pendingForce += force * massValue; break;
                case ForceMode.Impulse: velocityValue += force / massValue; break;
                default: velocityValue += force; break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        /// <summary>One physics step: gravity, accumulated force, drag, then the position.</summary>
        internal void Step(float dt)
        {
            Vector3 force = pendingForce;
            pendingForce = Vector3.zero;
            if (isKinematic)
            {
                return;
            }
            Vector3 v = velocityValue;
            if (useGravity)
            {
                v += Physics.gravity * dt;
            }
            v += force / massValue * dt;
            if (drag > 0f)
            {
                v *= MathF.Max(0f, 1f - drag * dt);
            }
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
            {
                v.x = 0f;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                v.y = 0f;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                v.z = 0f;
            }
            velocityValue = v;
            if (v != Vector3.zero)
            {
                transform.position += v * dt;
            }
        }
    }
}
