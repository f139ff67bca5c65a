// Stand-in for the Unity engine (immediate-mode GUI): nothing is drawn; controls hand back the values they are given.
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

        public static string TextField(Rect position, string text, GUIStyle style) => text;
        public static void SetNextControlName(string name) { }
        public static void FocusControl(string name) { }
        public static void FocusWindow(int windowID) { }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text) => screenRect;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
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
