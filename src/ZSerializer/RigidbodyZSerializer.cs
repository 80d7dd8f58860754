/*
 * Snapshots a 3D Rigidbody's velocities, mass, drag, gravity, constraints, center of mass, inertia
 * tensor, pose, solver and limit settings, and layer masks into public fields, then writes them
 * back onto a body. The constructor fetches the component from ZSerialize.idMap with the current
 * group ID and ZUID, so that group must be selected first. RestoreValues follows capture order,
 * except that explicit center-of-mass and inertia values come before their automatic flags. Each
 * direction ends with an optional hook looked up by exact type in ZSerializerSettings.
 */
using System.Linq;
using UnityEngine;
using ZSerializer.Internal;

namespace ZSerializer
{
    /// <summary>
    /// Each field stores the value of the same-named Rigidbody property.
    /// </summary>
    [System.Serializable]
    public sealed class RigidbodyZSerializer : ZSerializer.Internal.ZSerializer
    {
        public Vector3 velocity, angularVelocity;
        public float drag, angularDrag, mass;
        public bool useGravity;
        public float maxDepenetrationVelocity;
        public bool isKinematic;
        public bool freezeRotation;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        public bool automaticCenterOfMass;
        public Vector3 centerOfMass;
        public bool automaticInertiaTensor;
        /// <summary>
        /// The inertia tensor is kept as a rotation and a diagonal vector, mirroring the two
        /// Rigidbody properties.
        /// </summary>
        public Quaternion inertiaTensorRotation;
        public Vector3 inertiaTensor;
        public bool detectCollisions;
        public Vector3 position;
        public Quaternion rotation;
        public RigidbodyInterpolation interpolation;
        public int solverIterations;
        public float sleepThreshold, maxAngularVelocity, maxLinearVelocity;
        public int solverVelocityIterations;
        public LayerMask excludeLayers, includeLayers;
        public HideFlags hideFlags;

        public RigidbodyZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
        {
            // The idMap entry must be a Rigidbody; otherwise the cast gives null and reading
            // velocity throws.
            Rigidbody theOne = ZSerialize.idMap[ZSerialize.CurrentGroupID][ZUID] as Rigidbody;
            velocity = theOne.velocity;
            angularVelocity = theOne.angularVelocity;
            drag = theOne.drag;
            angularDrag = theOne.angularDrag;
            mass = theOne.mass;
            useGravity = theOne.useGravity;
            maxDepenetrationVelocity = theOne.maxDepenetrationVelocity;
            isKinematic = theOne.isKinematic;
            freezeRotation = theOne.freezeRotation;
            constraints = theOne.constraints;
            collisionDetectionMode = theOne.collisionDetectionMode;
            automaticCenterOfMass = theOne.automaticCenterOfMass;
            centerOfMass = theOne.centerOfMass;
            automaticInertiaTensor = theOne.automaticInertiaTensor;
            inertiaTensorRotation = theOne.inertiaTensorRotation;
            inertiaTensor = theOne.inertiaTensor;
            detectCollisions = theOne.detectCollisions;
            // Position and rotation are read from the body, so they reflect its physics pose.
            position = theOne.position;
            rotation = theOne.rotation;
            interpolation = theOne.interpolation;
            solverIterations = theOne.solverIterations;
            sleepThreshold = theOne.sleepThreshold;
            maxAngularVelocity = theOne.maxAngularVelocity;
            maxLinearVelocity = theOne.maxLinearVelocity;
            solverVelocityIterations = theOne.solverVelocityIterations;
            excludeLayers = theOne.excludeLayers;
            includeLayers = theOne.includeLayers;
            hideFlags = theOne.hideFlags;
            // FirstOrDefault returns the first entry whose Type equals Rigidbody, or null, and the
            // ?. operators skip a missing entry or OnSerialize.
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(Rigidbody));
            componentData?.OnSerialize?.Invoke(this, theOne);
        }

        public override void RestoreValues(Component component)
        {
            // A component that is not a Rigidbody makes theOne null, and the first assignment
            // throws.
            Rigidbody theOne = component as Rigidbody;
            // Velocities are written before isKinematic and the other settings that follow them.
            theOne.velocity = velocity;
            theOne.angularVelocity = angularVelocity;
            theOne.drag = drag;
            theOne.angularDrag = angularDrag;
            theOne.mass = mass;
            theOne.useGravity = useGravity;
            theOne.maxDepenetrationVelocity = maxDepenetrationVelocity;
            theOne.isKinematic = isKinematic;
            theOne.freezeRotation = freezeRotation;
            // constraints follows freezeRotation, so the saved constraint flags decide any
            // rotation freeze that both settings cover.
            theOne.constraints = constraints;
            theOne.collisionDetectionMode = collisionDetectionMode;
            // The explicit values turn the automatic modes off, so the saved flags are written
            // after them.
            theOne.centerOfMass = centerOfMass;
            theOne.automaticCenterOfMass = automaticCenterOfMass;
            // The tensor rotation and the tensor vector are both written before
            // automaticInertiaTensor. With the flag saved as true, the automatic mode is turned
            // back on after the explicit values.
            theOne.inertiaTensorRotation = inertiaTensorRotation;
            theOne.inertiaTensor = inertiaTensor;
            theOne.automaticInertiaTensor = automaticInertiaTensor;
            theOne.detectCollisions = detectCollisions;
            // The pose is restored after the mass and inertia settings.
            theOne.position = position;
            theOne.rotation = rotation;
            theOne.interpolation = interpolation;
            // Solver iteration counts and the velocity and sleep limits are plain values and do
            // not depend on the order they are written in.
            theOne.solverIterations = solverIterations;
            theOne.sleepThreshold = sleepThreshold;
            theOne.maxAngularVelocity = maxAngularVelocity;
            theOne.maxLinearVelocity = maxLinearVelocity;
            theOne.solverVelocityIterations = solverVelocityIterations;
            theOne.excludeLayers = excludeLayers;
            theOne.includeLayers = includeLayers;
            theOne.hideFlags = hideFlags;
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(Rigidbody));
            // OnDeserialize runs last, with the body fully restored, so its changes stand.
            componentData?.OnDeserialize?.Invoke(this, theOne);
        }
    }
}
