// Stand-in for the game engine: immediate-mode GUI that only records what is drawn and routes host clicks.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name { get; set; }

        public GUIStyle() { name = ""; }

        /// <summary>
        /// Only the name is kept; Unity's conversion looks the named style up in the current GUI
        /// skin.
        /// </summary>
        public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; set; }

        static List<GuiWindow> frame = new List<GuiWindow>();
        static GuiWindow current;
        static GuiWindow topLevel;

        internal static void BeginFrame()
        {
            frame = new List<GuiWindow>();
            current = null;
            topLevel = null;
        }

        internal static List<GuiWindow> EndFrame()
        {
            var done = frame;
            BeginFrame();
            return done;
        }

        internal static GuiWindow Current
        {
            get
            {
                if (current != null) return current;
                if (topLevel == null)
                {
                    topLevel = new GuiWindow { id = int.MinValue, title = "" };
                    frame.Add(topLevel);
                }
                return topLevel;
            }
        }

        internal static void OpenWindow(int id, string title, WindowFunction func)
        {
            var window = new GuiWindow { id = id, title = title ?? "" };
            frame.Add(window);
            var outer = current;
            current = window;
            try
            {
                func?.Invoke(id);
            }
            finally
            {
                current = outer;
            }
        }

        internal static bool Button(string label)
        {
            label = label ?? "";
            Current.buttons.Add(label);
            // Returns true only for the host's queued click on the trimmed label, never for real
            // mouse input.
            if (Host.pendingClick != null && Host.pendingClick == label.Trim())
            {
                Host.pendingClick = null;
                return true;
            }
            return false;
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The window function runs at once and the given rect comes back unchanged; Unity lays the
        /// window out and returns its resulting rect. Style and options are ignored.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style,
                                  params GUILayoutOption[] options)
        {
            GUI.OpenWindow(id, text, func);
            return screenRect;
        }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Current.labels.Add(text ?? ""); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(text, options); }
        public static void Label(Texture2D image, params GUILayoutOption[] options) { Label(image != null ? image.name : "", options); }
        public static void Label(Texture2D image, GUIStyle style, params GUILayoutOption[] options) { Label(image, options); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Button(text); }
        public static bool Button(Texture2D image, params GUILayoutOption[] options) { return GUI.Button(image != null ? image.name : ""); }
        public static bool Button(Texture2D image, GUIStyle style, params GUILayoutOption[] options) { return Button(image, options); }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
