/*
 * Snapshots a BoxCollider's center, size, trigger, contact and layer settings into public fields,
 * and later writes them back onto a collider. The constructor reads the component stored under
 * ZUID in the current group of ZSerialize.idMap, so that group must be selected before
 * construction. RestoreValues copies the same fields back in the same order. In both directions, a
 * matching entry in the settings' unityComponentDataList gets a hook call after the built-in
 * fields are handled.
 */
using System.Linq;
using UnityEngine;
using ZSerializer.Internal;

namespace ZSerializer
{
    /// <summary>
    /// Each public field is the saved value of the BoxCollider property with the same name, copied
    /// by plain assignment.
    /// </summary>
    [System.Serializable]
    public sealed class BoxColliderZSerializer : ZSerializer.Internal.ZSerializer
    {
        public Vector3 center, size;
        public bool enabled;
        public bool isTrigger;
        public float contactOffset;
        public bool hasModifiableContacts;
        public bool providesContacts;
        public int layerOverridePriority;
        public LayerMask excludeLayers, includeLayers;
        public HideFlags hideFlags;

        public BoxColliderZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
        {
            // The idMap entry must be a BoxCollider; otherwise `as` yields null and reading center
            // throws a NullReferenceException.
            BoxCollider theOne = ZSerialize.idMap[ZSerialize.CurrentGroupID][ZUID] as BoxCollider;
            center = theOne.center;
            size = theOne.size;
            enabled = theOne.enabled;
            isTrigger = theOne.isTrigger;
            contactOffset = theOne.contactOffset;
            hasModifiableContacts = theOne.hasModifiableContacts;
            providesContacts = theOne.providesContacts;
            layerOverridePriority = theOne.layerOverridePriority;
            excludeLayers = theOne.excludeLayers;
            includeLayers = theOne.includeLayers;
            hideFlags = theOne.hideFlags;
            // FirstOrDefault picks the first entry whose Type is exactly BoxCollider, or null; the
            // ?. chain skips the hook when there is no entry or no OnSerialize delegate.
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(BoxCollider));
            componentData?.OnSerialize?.Invoke(this, theOne);
        }

        public override void RestoreValues(Component component)
        {
            // The caller must pass a BoxCollider; any other component makes the cast null and the
            // first assignment throws.
            BoxCollider theOne = component as BoxCollider;
            theOne.center = center;
            theOne.size = size;
            theOne.enabled = enabled;
            theOne.isTrigger = isTrigger;
            theOne.contactOffset = contactOffset;
            theOne.hasModifiableContacts = hasModifiableContacts;
            theOne.providesContacts = providesContacts;
            theOne.layerOverridePriority = layerOverridePriority;
            theOne.excludeLayers = excludeLayers;
            theOne.includeLayers = includeLayers;
            theOne.hideFlags = hideFlags;
            // OnDeserialize runs after every saved value has been written, so anything it sets on
            // the collider is what remains.
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(BoxCollider));
            componentData?.OnDeserialize?.Invoke(this, theOne);
        }
    }
}
