// Stand-in for UnityEngine.Rigidbody2D, Collider2D and BoxCollider2D (Unity engine): the game has
// no 2D physics; these keep the settings their ZSerializer classes save and restore. A body's
// position and rotation are its transform's.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum RigidbodyInterpolation2D
    {
        None,
        Interpolate,
        Extrapolate
    }

    public enum RigidbodySleepMode2D
    {
        NeverSleep,
        StartAwake,
        StartAsleep
    }

    public enum CollisionDetectionMode2D
    {
        Discrete,
        Continuous
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool useAutoMass;
        public float mass = 1f;
        public Vector2 centerOfMass;
        public float inertia;
        public float drag;
        public float angularDrag = 0.05f;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType;
        public bool useFullKinematicContacts;
        public RigidbodyConstraints2D constraints;
        public bool simulated = true;
        public RigidbodyInterpolation2D interpolation;
        public RigidbodySleepMode2D sleepMode = RigidbodySleepMode2D.StartAwake;
        public CollisionDetectionMode2D collisionDetectionMode;
        public Vector2 totalForce;
        public float totalTorque;
        public LayerMask excludeLayers;
        public LayerMask includeLayers;

        public Vector2 position
        {
            get { return new Vector2(transform.position.x, transform.position.y); }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // Degrees about the Z axis.
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set
            {
                Vector3 euler = transform.eulerAngles;
                transform.eulerAngles = new Vector3(euler.x, euler.y, value);
            }
        }

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set
            {
                constraints = value
                    ? constraints | RigidbodyConstraints2D.FreezeRotation
                    : constraints & ~RigidbodyConstraints2D.FreezeRotation;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public float density = 1f;
        public bool isTrigger;
        public bool usedByEffector;
        public bool usedByComposite;
        public Vector2 offset;
        public int layerOverridePriority;
        public LayerMask excludeLayers;
        public LayerMask includeLayers;
        public LayerMask forceSendLayers = ~0;
        public LayerMask forceReceiveLayers = ~0;
        public LayerMask contactCaptureLayers = ~0;
        public LayerMask callbackLayers = ~0;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public float edgeRadius;
        public bool autoTiling;

        // World box: offset and size in the transform's space, flat in Z.
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
                // The box is sized from scale alone and ignores the transform's rotation, with a Z
                // size of zero. Unity's Collider2D.bounds encloses the rotated shape, so the two
                // differ for any box turned about Z.
                return new Bounds(center, new Vector3(Math.Abs((size.x + 2f * edgeRadius) * scale.x), Math.Abs((size.y + 2f * edgeRadius) * scale.y), 0f));
            }
        }
    }
}
