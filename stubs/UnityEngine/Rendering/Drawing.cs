// Stand-in for UnityEngine.GUI and UnityEngine.Gizmos (Unity engine): nothing is drawn; each keeps
// what it was asked to draw in the latest frame that drew anything, for a host to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;

        // The textures drawn in frame `drawnFrame` (Engine.FrameCount), with the tint of each.
        public static readonly List<(Rect rect, Texture texture, Color color)> drawnTextures = new List<(Rect, Texture, Color)>();
        public static int drawnFrame;

        public static void DrawTexture(Rect position, Texture image)
        {
            if (drawnFrame != Engine.FrameCount)
            {
                drawnFrame = Engine.FrameCount;
                drawnTextures.Clear();
            }
            drawnTextures.Add((position, image, color));
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        // The spheres drawn in frame `drawnFrame` (Engine.FrameCount), with the colour of each.
        public static readonly List<(Vector3 center, float radius, Color color)> drawnSpheres = new List<(Vector3, float, Color)>();
        public static int drawnFrame;

        public static void DrawSphere(Vector3 center, float radius)
        {
            if (drawnFrame != Engine.FrameCount)
            {
                drawnFrame = Engine.FrameCount;
                drawnSpheres.Clear();
            }
            drawnSpheres.Add((center, radius, color));
        }
    }
}
