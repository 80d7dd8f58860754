/*
 * Captures a CapsuleCollider's center, radius, height, axis, trigger, contact and layer settings
 * in public fields, and applies them back to a collider later. The constructor pulls the live
 * component from ZSerialize.idMap, using the current group ID and then ZUID, so the group must be
 * set first. RestoreValues assigns the stored values back, field by field. Both directions end by
 * running an optional per-type hook from ZSerializerSettings.
 */
using System.Linq;
using UnityEngine;
using ZSerializer.Internal;

namespace ZSerializer
{
    /// <summary>
    /// The fields hold one capsule's saved state, named after the CapsuleCollider properties they
    /// copy.
    /// </summary>
    [System.Serializable]
    public sealed class CapsuleColliderZSerializer : ZSerializer.Internal.ZSerializer
    {
        public Vector3 center;
        public float radius, height;
        /// <summary>
        /// The capsule's axis is stored as an int (0 = X, 1 = Y, 2 = Z).
        /// </summary>
        public int direction;
        public bool enabled;
        public bool isTrigger;
        public float contactOffset;
        public bool hasModifiableContacts;
        public bool providesContacts;
        public int layerOverridePriority;
        public LayerMask excludeLayers, includeLayers;
        public HideFlags hideFlags;

        public CapsuleColliderZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
        {
            // The idMap entry must be a CapsuleCollider; for any other type `as` gives null and
            // the following read throws.
            CapsuleCollider theOne = ZSerialize.idMap[ZSerialize.CurrentGroupID][ZUID] as CapsuleCollider;
            center = theOne.center;
            radius = theOne.radius;
            height = theOne.height;
            direction = theOne.direction;
            enabled = theOne.enabled;
            isTrigger = theOne.isTrigger;
            contactOffset = theOne.contactOffset;
            hasModifiableContacts = theOne.hasModifiableContacts;
            providesContacts = theOne.providesContacts;
            layerOverridePriority = theOne.layerOverridePriority;
            excludeLayers = theOne.excludeLayers;
            includeLayers = theOne.includeLayers;
            hideFlags = theOne.hideFlags;
            // Only an entry whose Type equals CapsuleCollider exactly is matched, and it is the
            // first such one; with none, or no OnSerialize, nothing is invoked.
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(CapsuleCollider));
            componentData?.OnSerialize?.Invoke(this, theOne);
        }

        public override void RestoreValues(Component component)
        {
            // A component that is not a CapsuleCollider leaves theOne null, so the first
            // assignment throws.
            CapsuleCollider theOne = component as CapsuleCollider;
            theOne.center = center;
            theOne.radius = radius;
            theOne.height = height;
            theOne.direction = direction;
            theOne.enabled = enabled;
            theOne.isTrigger = isTrigger;
            theOne.contactOffset = contactOffset;
            theOne.hasModifiableContacts = hasModifiableContacts;
            theOne.providesContacts = providesContacts;
            theOne.layerOverridePriority = layerOverridePriority;
            theOne.excludeLayers = excludeLayers;
            theOne.includeLayers = includeLayers;
            theOne.hideFlags = hideFlags;
            // The hook is called last, so a value it sets overrides the restored one.
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(CapsuleCollider));
            componentData?.OnDeserialize?.Invoke(this, theOne);
        }
    }
}
