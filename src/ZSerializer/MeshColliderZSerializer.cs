/*
 * Records a MeshCollider's mesh reference, convex and cooking options, trigger, contact and layer
 * settings, and restores them onto a collider. Construction looks up the component in
 * ZSerialize.idMap under the current group and ZUID, so the group has to be chosen beforehand.
 * RestoreValues writes the stored fields back, starting with the mesh. Afterwards, each direction
 * calls an optional hook found by exact type in the settings' unityComponentDataList.
 */
using System.Linq;
using UnityEngine;
using ZSerializer.Internal;

namespace ZSerializer
{
    /// <summary>
    /// The fields mirror the same-named MeshCollider properties.
    /// </summary>
    [System.Serializable]
    public sealed class MeshColliderZSerializer : ZSerializer.Internal.ZSerializer
    {
        /// <summary>
        /// This holds a reference to the Mesh object, not a copy of its geometry, so restoring
        /// assigns that same mesh.
        /// </summary>
        public Mesh sharedMesh;
        public bool convex;
        public MeshColliderCookingOptions cookingOptions;
        public bool enabled;
        public bool isTrigger;
        public float contactOffset;
        public bool hasModifiableContacts;
        public bool providesContacts;
        public int layerOverridePriority;
        public LayerMask excludeLayers, includeLayers;
        public HideFlags hideFlags;

        public MeshColliderZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
        {
            // The idMap entry must be a MeshCollider; otherwise the cast yields null and reading
            // sharedMesh throws.
            MeshCollider theOne = ZSerialize.idMap[ZSerialize.CurrentGroupID][ZUID] as MeshCollider;
            sharedMesh = theOne.sharedMesh;
            convex = theOne.convex;
            cookingOptions = theOne.cookingOptions;
            enabled = theOne.enabled;
            isTrigger = theOne.isTrigger;
            contactOffset = theOne.contactOffset;
            hasModifiableContacts = theOne.hasModifiableContacts;
            providesContacts = theOne.providesContacts;
            layerOverridePriority = theOne.layerOverridePriority;
            excludeLayers = theOne.excludeLayers;
            includeLayers = theOne.includeLayers;
            hideFlags = theOne.hideFlags;
            // The first entry whose Type is exactly MeshCollider is used, and a missing entry or
            // delegate skips the call.
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(MeshCollider));
            componentData?.OnSerialize?.Invoke(this, theOne);
        }

        public override void RestoreValues(Component component)
        {
            MeshCollider theOne = component as MeshCollider;
            // The mesh is assigned first, and convex and cookingOptions follow. The mesh is then
            // in place when the remaining settings are applied.
            theOne.sharedMesh = sharedMesh;
            theOne.convex = convex;
            theOne.cookingOptions = cookingOptions;
            theOne.enabled = enabled;
            theOne.isTrigger = isTrigger;
            theOne.contactOffset = contactOffset;
            theOne.hasModifiableContacts = hasModifiableContacts;
            theOne.providesContacts = providesContacts;
            theOne.layerOverridePriority = layerOverridePriority;
            theOne.excludeLayers = excludeLayers;
            theOne.includeLayers = includeLayers;
            theOne.hideFlags = hideFlags;
            // OnDeserialize sees the collider with all saved values applied and may change any of
            // them.
            var componentData = ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(MeshCollider));
            componentData?.OnDeserialize?.Invoke(this, theOne);
        }
    }
}
