// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI. Nothing is drawn: each call records
// what it shows (text, or a texture's name in brackets) into this frame's screen (Player.Screen).
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight,
    }

    public enum TextClipping
    {
        Overflow,
        Clip,
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText;
        public TextClipping clipping;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            clipping = other.clipping;
            normal = new GUIStyleState { textColor = other.normal.textColor };
        }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static Color color { get; set; } = Color.white;

        internal static void Reset()
        {
            matrix = Matrix4x4.identity;
            color = Color.white;
        }

        private static void Show(string what)
        {
            if (Player.s_drawing != null && !string.IsNullOrEmpty(what)) Player.s_drawing.Add(what);
        }

        /// <summary>
        /// The style and rect are ignored here; Unity uses them to place the text and to set its
        /// font, size, alignment and colour.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Show(text); }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            Show(text);
            // Returns the text as given; Unity's TextField returns it with any edits the user
            // typed.
            return text;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            if (image == null)
            {
                Debug.LogError("ArgumentNullException: texture");
                return;
            }
            Show("[" + image.name + "]");
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Show(text);
            return Clicked(position);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            Show("[" + image.name + "]");
            return Clicked(position);
        }

        // True when this frame's click lands inside the rect, read through GUI.matrix.
        private static bool Clicked(Rect position)
        {
            if (!Input.s_click.HasValue) return false;
            Vector2 p = Matrix4x4.Inverse(matrix).MultiplyPoint3x4(Input.s_click.Value);
            return position.Contains(p);
        }
    }
}
