// Stand-in for UnityEngine.GUI and UnityEngine.Gizmos (Unity engine): nothing is drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
