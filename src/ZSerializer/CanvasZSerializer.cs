/*
 * Snapshots a Canvas into public fields and restores it later. The constructor looks up the live
 * Canvas in ZSerialize.idMap by the current group ID and the given ZUID, then copies its
 * rendering, sorting and display properties. It then invokes the OnSerialize callback of the first
 * ZSerializerSettings entry registered for Canvas, if there is one. RestoreValues assigns the
 * fields back onto a given component and finishes with the matching OnDeserialize callback.
 */
using System.Linq;
using UnityEngine;

namespace ZSerializer
{
    [System.Serializable]
    public sealed class CanvasZSerializer : ZSerializer.Internal.ZSerializer
    {
        public CanvasZSerializer(string ZUID, string GOZUID) : base(ZUID, GOZUID)
        {
            // Requires the mapped object to be a Canvas, since the as cast returns null otherwise
            // and the following reads throw.
            var data = (ZSerialize.idMap[ZSerialize.CurrentGroupID][ZUID] as Canvas);

            this.renderMode = data.renderMode;
            this.scaleFactor = data.scaleFactor;
            this.referencePixelsPerUnit = data.referencePixelsPerUnit;
            this.overridePixelPerfect = data.overridePixelPerfect;
            this.vertexColorAlwaysGammaSpace = data.vertexColorAlwaysGammaSpace;
            this.pixelPerfect = data.pixelPerfect;
            this.planeDistance = data.planeDistance;
            this.overrideSorting = data.overrideSorting;
            this.sortingOrder = data.sortingOrder;
            this.targetDisplay = data.targetDisplay;
            // Both the sorting layer ID and its name are stored. On restore, the name is assigned
            // after the ID.
            this.sortingLayerID = data.sortingLayerID;
            this.additionalShaderChannels = data.additionalShaderChannels;
            this.sortingLayerName = data.sortingLayerName;
            this.updateRectTransformForStandalone = data.updateRectTransformForStandalone;
            // Canvas and Camera are classes, so this stores a reference to the Camera object
            // rather than a copy of its settings.
            this.worldCamera = data.worldCamera;
            this.normalizedSortingGridSize = data.normalizedSortingGridSize;
            this.enabled = data.enabled;
            this.hideFlags = data.hideFlags;

            // The null-conditional operators make the hook optional: nothing runs when no entry
            // has Type Canvas or its OnSerialize is unset. It is called last, so every field is
            // already captured.
            ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(Canvas))?.OnSerialize?.Invoke(this, data);
        }

        public override void RestoreValues(Component component)
        {
            // Any component that is not a Canvas becomes null here, and the first assignment
            // throws a NullReferenceException.
            var data = (component as Canvas);

            data.renderMode = this.renderMode;
            data.scaleFactor = this.scaleFactor;
            data.referencePixelsPerUnit = this.referencePixelsPerUnit;
            data.overridePixelPerfect = this.overridePixelPerfect;
            data.vertexColorAlwaysGammaSpace = this.vertexColorAlwaysGammaSpace;
            data.pixelPerfect = this.pixelPerfect;
            data.planeDistance = this.planeDistance;
            data.overrideSorting = this.overrideSorting;
            data.sortingOrder = this.sortingOrder;
            data.targetDisplay = this.targetDisplay;
            data.sortingLayerID = this.sortingLayerID;
            data.additionalShaderChannels = this.additionalShaderChannels;
            data.sortingLayerName = this.sortingLayerName;
            data.updateRectTransformForStandalone = this.updateRectTransformForStandalone;
            data.worldCamera = this.worldCamera;
            data.normalizedSortingGridSize = this.normalizedSortingGridSize;
            data.enabled = this.enabled;
            data.hideFlags = this.hideFlags;

            // Called after every property is reassigned, so a registered OnDeserialize handler
            // sees the restored Canvas along with this snapshot.
            ZSerializerSettings.Instance.unityComponentDataList.FirstOrDefault(data => data.Type == typeof(Canvas))?.OnDeserialize?.Invoke(this, data);
        }

        /// <summary>
        /// Each public field mirrors the Canvas property of the same name and holds the captured
        /// value between construction and RestoreValues.
        /// </summary>
        public RenderMode renderMode;
        public float scaleFactor;
        public float referencePixelsPerUnit;
        public bool overridePixelPerfect;
        public bool vertexColorAlwaysGammaSpace;
        public bool pixelPerfect;
        public float planeDistance;
        public bool overrideSorting;
        public int sortingOrder;
        public int targetDisplay;
        public int sortingLayerID;
        public AdditionalCanvasShaderChannels additionalShaderChannels;
        public string sortingLayerName;
        public StandaloneRenderResize updateRectTransformForStandalone;
        public Camera worldCamera;
        public float normalizedSortingGridSize;
        public bool enabled;
        public HideFlags hideFlags;
    }
}
