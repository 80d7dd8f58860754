/*
 * Copies a SphereCollider's center, radius, trigger, contact and layer settings into public
 * fields, and later writes them back onto a collider. The constructor takes the component from
 * ZSerialize.idMap using the current group ID and then ZUID, so the group must be selected before
 * construction. RestoreValues assigns the saved fields back in the same order. Each direction ends
 * with an optional hook taken from the settings' unityComponentDataList.
 */
using System.Linq;
using UnityEngine;
using ZSerializer.Internal;

namespace ZSerializer
{
    /// <summary>
    /// The fields are the saved values of the same-named SphereCollider properties.
    /// </summary>
    [System.Serializable]
    public sealed class SphereColliderZSerializer : ZSerializer.Internal.ZSerializer
    {
        public Vector3 center;
        public float radius;
        public bool enabled;
        public bool isTrigger;
        public float contactOffset;
        public bool hasModifiableContacts;
        public bool providesContacts;
        public int layerOverridePriority;
        public LayerMask excludeLayers, includeLayers;
        public HideFlags hideFlags;

        public SphereColliderZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
        {
            // The idMap entry must be a SphereCollider; otherwise `as` gives null and reading
            // center throws a NullReferenceException.
            SphereCollider theOne = ZSerialize.idMap[ZSerialize.CurrentGroupID][ZUID] as SphereCollider;
            center = theOne.center;
            radius = theOne.radius;
            enabled = theOne.enabled;
            isTrigger = theOne.isTrigger;
            contactOffset = theOne.contactOffset;
            hasModifiableContacts = theOne.hasModifiableContacts;
            providesContacts = theOne.providesContacts;
            layerOverridePriority = theOne.layerOverridePriority;
            excludeLayers = theOne.excludeLayers;
            includeLayers = theOne.includeLayers;
            hideFlags = theOne.hideFlags;
            // Only the first entry whose Type is exactly SphereCollider is used; with none, or no
            // OnSerialize, the call is skipped.
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(SphereCollider));
            componentData?.OnSerialize?.Invoke(this, theOne);
        }

        public override void RestoreValues(Component component)
        {
            // Passing anything other than a SphereCollider makes the cast null, so the first
            // assignment throws.
            SphereCollider theOne = component as SphereCollider;
            theOne.center = center;
            theOne.radius = radius;
            theOne.enabled = enabled;
            theOne.isTrigger = isTrigger;
            theOne.contactOffset = contactOffset;
            theOne.hasModifiableContacts = hasModifiableContacts;
            theOne.providesContacts = providesContacts;
            theOne.layerOverridePriority = layerOverridePriority;
            theOne.excludeLayers = excludeLayers;
            theOne.includeLayers = includeLayers;
            theOne.hideFlags = hideFlags;
            // The hook is invoked after all saved values are written, so whatever it sets
            // overrides them.
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(SphereCollider));
            componentData?.OnDeserialize?.Invoke(this, theOne);
        }
    }
}
