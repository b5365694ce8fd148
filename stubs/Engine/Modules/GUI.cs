// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle): nothing is drawn; the last label is recorded so it can be read.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }

        public TextAnchor alignment { get; set; }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }

    public static class GUI
    {
        public static bool enabled { get; set; } = true;

        /// <summary>Stand-in record: the text of the last label drawn (GUI.Label or GUILayout.Label), or null.</summary>
        public static string LastLabel { get; set; }

        /// <summary>Stand-in record: the style the last label was given, or null.</summary>
        public static GUIStyle LastLabelStyle { get; set; }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            LastLabel = text;
            LastLabelStyle = style;
        }
    }

    /// <summary>
    /// Automatic layout: with no renderer nothing is placed, so the group and space calls only
    /// mark where they are; Label is recorded like GUI.Label.
    /// </summary>
    public static class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.Label(new Rect(), text, null);
        }

        public static GUILayoutOption MaxWidth(float maxWidth)
        {
            return new GUILayoutOption();
        }
    }
}
