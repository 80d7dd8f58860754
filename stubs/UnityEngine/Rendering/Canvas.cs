// Stand-in for UnityEngine.Canvas (Unity engine): nothing is laid out or drawn; the canvas keeps
// the settings that CanvasZSerializer saves and restores.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    [System.Flags]
    public enum AdditionalCanvasShaderChannels
    {
        None = 0,
        TexCoord1 = 1,
        TexCoord2 = 2,
        TexCoord3 = 4,
        Normal = 8,
        Tangent = 16
    }

    public enum StandaloneRenderResize
    {
        Enabled,
        Disabled
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public float scaleFactor = 1f;
        public float referencePixelsPerUnit = 100f;
        public bool overridePixelPerfect;
        public bool vertexColorAlwaysGammaSpace;
        public bool pixelPerfect;
        public float planeDistance = 100f;
        public bool overrideSorting;
        public int sortingOrder;
        public int targetDisplay;
        public int sortingLayerID;
        public AdditionalCanvasShaderChannels additionalShaderChannels;
        public StandaloneRenderResize updateRectTransformForStandalone;
        public Camera worldCamera;
        public float normalizedSortingGridSize = 0.1f;

        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }
    }
}
