/*
 * Saves a Rigidbody2D's pose, motion, mass, drag, body type, constraint, simulation and layer
 * settings, plus its accumulated force and torque, into public fields, and restores them later.
 * The constructor reads the body registered in ZSerialize.idMap under the current group and ZUID,
 * so that group must be current. RestoreValues writes the values back mostly in capture order. It
 * moves isKinematic ahead of bodyType so that the saved body type is the one that ends up applied.
 * An optional per-type hook from ZSerializerSettings runs at the end of each direction.
 */
using System.Linq;
using UnityEngine;
using ZSerializer.Internal;

namespace ZSerializer
{
    /// <summary>
    /// The fields are the saved values of the same-named Rigidbody2D properties.
    /// </summary>
    [System.Serializable]
    public sealed class Rigidbody2DZSerializer : ZSerializer.Internal.ZSerializer
    {
        public Vector2 position;
        public float rotation;
        public Vector2 velocity;
        public float angularVelocity;
        public bool useAutoMass;
        public float mass;
        public Vector2 centerOfMass;
        public float inertia;
        public float drag;
        public float angularDrag;
        public float gravityScale;
        public RigidbodyType2D bodyType;
        public bool useFullKinematicContacts;
        public bool isKinematic;
        public bool freezeRotation;
        public RigidbodyConstraints2D constraints;
        public bool simulated;
        public RigidbodyInterpolation2D interpolation;
        public RigidbodySleepMode2D sleepMode;
        public CollisionDetectionMode2D collisionDetectionMode;
        /// <summary>
        /// totalForce and totalTorque hold the force and torque accumulated on the body at capture
        /// time, and they are restored as they were.
        /// </summary>
        public Vector2 totalForce;
        public float totalTorque;
        public LayerMask excludeLayers, includeLayers;
        public HideFlags hideFlags;

        public Rigidbody2DZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
        {
            // The idMap entry must be a Rigidbody2D; otherwise `as` gives null and reading
            // position throws a NullReferenceException.
            Rigidbody2D theOne = ZSerialize.idMap[ZSerialize.CurrentGroupID][ZUID] as Rigidbody2D;
            position = theOne.position;
            rotation = theOne.rotation;
            velocity = theOne.velocity;
            angularVelocity = theOne.angularVelocity;
            useAutoMass = theOne.useAutoMass;
            mass = theOne.mass;
            centerOfMass = theOne.centerOfMass;
            inertia = theOne.inertia;
            drag = theOne.drag;
            angularDrag = theOne.angularDrag;
            gravityScale = theOne.gravityScale;
            bodyType = theOne.bodyType;
            useFullKinematicContacts = theOne.useFullKinematicContacts;
            isKinematic = theOne.isKinematic;
            freezeRotation = theOne.freezeRotation;
            constraints = theOne.constraints;
            simulated = theOne.simulated;
            interpolation = theOne.interpolation;
            sleepMode = theOne.sleepMode;
            collisionDetectionMode = theOne.collisionDetectionMode;
            totalForce = theOne.totalForce;
            totalTorque = theOne.totalTorque;
            excludeLayers = theOne.excludeLayers;
            includeLayers = theOne.includeLayers;
            hideFlags = theOne.hideFlags;
            // The hook entry is matched by exact type Rigidbody2D; the first match wins, and null
            // entries or delegates are skipped.
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(Rigidbody2D));
            componentData?.OnSerialize?.Invoke(this, theOne);
        }

        public override void RestoreValues(Component component)
        {
            // Passing a component that is not a Rigidbody2D leaves theOne null, and the first
            // assignment throws.
            Rigidbody2D theOne = component as Rigidbody2D;
            // Position and rotation are written directly on the body, along with its velocities,
            // before the mass and drag settings.
            theOne.position = position;
            theOne.rotation = rotation;
            theOne.velocity = velocity;
            theOne.angularVelocity = angularVelocity;
            // useAutoMass is written before mass, centerOfMass and inertia, so those explicit
            // values are applied last.
            theOne.useAutoMass = useAutoMass;
            theOne.mass = mass;
            theOne.centerOfMass = centerOfMass;
            theOne.inertia = inertia;
            theOne.drag = drag;
            theOne.angularDrag = angularDrag;
            theOne.gravityScale = gravityScale;
            // Written before bodyType, since isKinematic changes the body type and the saved one
            // must be left in place.
            theOne.isKinematic = isKinematic;
            theOne.bodyType = bodyType;
            theOne.useFullKinematicContacts = useFullKinematicContacts;
            theOne.freezeRotation = freezeRotation;
            // constraints is written after freezeRotation, so the saved constraint flags are the
            // final ones for any rotation freeze both settings touch.
            theOne.constraints = constraints;
            theOne.simulated = simulated;
            theOne.interpolation = interpolation;
            theOne.sleepMode = sleepMode;
            theOne.collisionDetectionMode = collisionDetectionMode;
            // The saved accumulated force and torque are written back here, after the body's type
            // and settings have been restored.
            theOne.totalForce = totalForce;
            theOne.totalTorque = totalTorque;
            theOne.excludeLayers = excludeLayers;
            theOne.includeLayers = includeLayers;
            theOne.hideFlags = hideFlags;
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(Rigidbody2D));
            // The hook runs after all built-in values, so anything it sets takes precedence.
            componentData?.OnDeserialize?.Invoke(this, theOne);
        }
    }
}
