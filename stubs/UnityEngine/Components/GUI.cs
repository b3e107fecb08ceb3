// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUIStyle, GUIUtility). Nothing is drawn.
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
        public static string TextArea(Rect position, string text) { return text; }
    }

    public static class GUIUtility
    {
        // The clipboard, kept in memory.
        public static string systemCopyBuffer { get; set; } = "";
    }
}
