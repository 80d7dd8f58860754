/*
 * Captures the state of a BoxCollider2D into public fields and later writes it back. The
 * constructor finds the live component in ZSerialize.idMap under the current group ID and the
 * given ZUID, copies each property, and then runs any OnSerialize hook registered for
 * BoxCollider2D in ZSerializerSettings. RestoreValues copies the fields back onto a supplied
 * component in the same order, then runs the matching OnDeserialize hook.
 */
using System.Linq;
using UnityEngine;

namespace ZSerializer
{
    [System.Serializable]
    public sealed class BoxCollider2DZSerializer : ZSerializer.Internal.ZSerializer
    {
        public BoxCollider2DZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
        {
            // The entry must be a BoxCollider2D, because the as cast yields null for any other
            // type and the first property read then throws a NullReferenceException.
            var data = (ZSerialize.idMap[ZSerialize.CurrentGroupID][ZUID] as BoxCollider2D);

            this.size = data.size;
            this.edgeRadius = data.edgeRadius;
            this.autoTiling = data.autoTiling;
            this.density = data.density;
            this.isTrigger = data.isTrigger;
            this.usedByEffector = data.usedByEffector;
            this.usedByComposite = data.usedByComposite;
            this.offset = data.offset;
            this.layerOverridePriority = data.layerOverridePriority;
            this.excludeLayers = data.excludeLayers;
            this.includeLayers = data.includeLayers;
            this.forceSendLayers = data.forceSendLayers;
            this.forceReceiveLayers = data.forceReceiveLayers;
            this.contactCaptureLayers = data.contactCaptureLayers;
            this.callbackLayers = data.callbackLayers;
            this.enabled = data.enabled;
            this.hideFlags = data.hideFlags;

            // Only the first settings entry whose Type is BoxCollider2D is used. With no such
            // entry or no OnSerialize delegate, the null-conditional calls skip the hook. It runs
            // after every field is filled, so the hook sees the complete snapshot.
            ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(BoxCollider2D))?.OnSerialize?.Invoke(this, data);
        }

        public override void RestoreValues(Component component)
        {
            // A component that is not a BoxCollider2D becomes null here, and the first assignment
            // throws.
            var data = (component as BoxCollider2D);

            data.size = this.size;
            data.edgeRadius = this.edgeRadius;
            data.autoTiling = this.autoTiling;
            data.density = this.density;
            data.isTrigger = this.isTrigger;
            data.usedByEffector = this.usedByEffector;
            data.usedByComposite = this.usedByComposite;
            data.offset = this.offset;
            data.layerOverridePriority = this.layerOverridePriority;
            data.excludeLayers = this.excludeLayers;
            data.includeLayers = this.includeLayers;
            data.forceSendLayers = this.forceSendLayers;
            data.forceReceiveLayers = this.forceReceiveLayers;
            data.contactCaptureLayers = this.contactCaptureLayers;
            data.callbackLayers = this.callbackLayers;
            data.enabled = this.enabled;
            data.hideFlags = this.hideFlags;

            // Runs only after all properties have been written back, so the hook works on the
            // restored component and receives both this snapshot and that component.
            ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(BoxCollider2D))?.OnDeserialize?.Invoke(this, data);
        }

        public Vector2 size;
        public float edgeRadius;
        public bool autoTiling;
        public float density;
        public bool isTrigger;
        public bool usedByEffector;
        public bool usedByComposite;
        public Vector2 offset;
        public int layerOverridePriority;
        public LayerMask excludeLayers;
        public LayerMask includeLayers;
        public LayerMask forceSendLayers;
        public LayerMask forceReceiveLayers;
        public LayerMask contactCaptureLayers;
        public LayerMask callbackLayers;
        public bool enabled;
        public HideFlags hideFlags;
    }
}
