// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout): each control drawn in a frame
// is written to Engine.GuiLog; a button returns true in the frame the host clicks its text (or the start
// of it), and a text
// area returns the text the host typed.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static int depth;
        public static Color color = Color.white;

        /// <summary>
        /// The rect comes back unchanged, whereas Unity's returns it moved if the user dragged the
        /// window.
        /// </summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Engine.GuiLog.Add("window \"" + text + "\" " + clientRect);
            func(id);
            return clientRect;
        }

        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            Engine.GuiLog.Add("texture " + position + " depth " + depth + " colour " + Vector2.Fmt(color.r) + "," + Vector2.Fmt(color.g) + "," + Vector2.Fmt(color.b) + "," + Vector2.Fmt(color.a));
        }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        /// <summary>
        /// Scrolling never happens here: the position comes back as given, whereas Unity returns
        /// the position the user scrolled to.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Space(float pixels) { }

        public static void Label(string text, params GUILayoutOption[] options) { Engine.GuiLog.Add("label \"" + text + "\""); }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Engine.GuiLog.Add("button \"" + text + "\"");
            if (Engine.ClickText == null || !text.StartsWith(Engine.ClickText)) return false;
            Engine.ClickText = null;
            return true;
        }

        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            if (Engine.TypedText != null)
            {
                text = Engine.TypedText;
                Engine.TypedText = null;
            }
            Engine.GuiLog.Add("textarea \"" + text + "\"");
            return text;
        }
    }
}
