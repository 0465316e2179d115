// Stand-in for the engine's immediate-mode GUI (Label only, remembered for the host) and Gizmos
// (editor-only drawing in the engine, so the draw calls do nothing here).
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public int fontSize { get; set; }
    }

    public class GUI
    {
        // Host side: the last label drawn.
        public static string LastLabelText { get; private set; }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            LastLabelText = text;
        }

        internal static void Reset() { LastLabelText = null; }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
