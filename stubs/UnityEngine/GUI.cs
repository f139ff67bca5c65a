// Stand-in for the Unity engine (immediate-mode GUI): nothing is drawn; controls hand back the values they are given, the focused text
// field with what the host typed in the frame added, and a label that shows new text prints it ("GUI: text"), in place of the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            fixedWidth = other.fixedWidth;
            normal.textColor = other.normal.textColor;
        }

        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float fixedWidth { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public sealed class GUISkin
    {
        readonly Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>();

        public GUIStyle textField => GetStyle("textfield");
        public GUIStyle verticalScrollbar => GetStyle("verticalscrollbar");
        public GUIStyle verticalScrollbarThumb => GetStyle("verticalscrollbarthumb");

        public GUIStyle GetStyle(string styleName)
        {
            string key = styleName.ToLowerInvariant();
            if (!m_Styles.TryGetValue(key, out GUIStyle style)) m_Styles[key] = style = new GUIStyle();
            return style;
        }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; } = new GUISkin();

        static string s_nextControlName;
        static string s_focusedControl;
        static bool s_focusedDrawn;
        static readonly List<string> s_labels = new List<string>();
        static readonly List<string> s_labelsBefore = new List<string>();

        /// <summary>The field named by SetNextControlName, once FocusControl has focused it, takes the text typed in the frame.</summary>
        public static string TextField(Rect position, string text, GUIStyle style)
        {
            string name = s_nextControlName;
            s_nextControlName = null;
            if (name == null || name != s_focusedControl)
                return text;
            s_focusedDrawn = true;
            return text + Input.inputString;
        }

        public static void SetNextControlName(string name) => s_nextControlName = name;

        public static void FocusControl(string name)
        {
            s_focusedControl = name;
            s_focusedDrawn = true;
        }

        public static void FocusWindow(int windowID) { }

        internal static void ShowLabel(string text) => s_labels.Add(text);

        // after OnGUI: each label whose text is not the one it showed in the frame before prints it; a focused control that was
        // not drawn in the frame (its window closed) has lost the keyboard
        internal static void EndFrame()
        {
            for (int i = 0; i < s_labels.Count; i++)
            {
                string before = i < s_labelsBefore.Count ? s_labelsBefore[i] : null;
                // text added to the end of what it showed prints as the lines added
                string shown = before != null && s_labels[i].StartsWith(before) ? s_labels[i].Substring(before.Length) : s_labels[i];
                if (s_labels[i] != before && shown != "")
                    Console.Out.WriteLine("GUI: " + shown.TrimEnd('\n'));
            }
            if (!s_focusedDrawn)
                s_focusedControl = null;
            s_focusedDrawn = false;
            s_labelsBefore.Clear();
            s_labelsBefore.AddRange(s_labels);
            s_labels.Clear();
        }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            func(id);
            return screenRect;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) => GUI.ShowLabel(text);
        public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }

    public static class GUIUtility
    {
        public static int keyboardControl { get; set; }

        public static object GetStateObject(Type t, int controlID) => Activator.CreateInstance(t);
    }

    public class TextEditor
    {
        public void MoveLineEnd() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
