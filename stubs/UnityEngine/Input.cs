// Stand-in for the Unity engine (UnityEngine.Input): a device nobody touches: no touches, no mouse buttons; the host moves the pointer,
// and presses a key or types text for one frame.
namespace UnityEngine
{
    public enum KeyCode { None = 0, Tab = 9, Return = 13, Escape = 27, Keypad0 = 256, KeypadEnter = 271, UpArrow = 273, DownArrow = 274 }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool eatKeyPressOnTextFieldFocus { get; set; } = true;
        public static int touchCount => 0;
        public static Vector3 mousePosition { get; set; }   // in screen pixels; the host moves it for a drag
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static string inputString => s_typed;

        public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");
        public static bool GetKeyDown(KeyCode key) => s_pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        static readonly System.Collections.Generic.HashSet<KeyCode> s_pressed = new System.Collections.Generic.HashSet<KeyCode>();
        static string s_typed = "";

        /// <summary>The host: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) => s_pressed.Add(key);

        /// <summary>The host: the text is typed in the next frame (inputString, and the focused text field).</summary>
        public static void TypeText(string text) => s_typed += text;

        // at the end of a frame the keys are up again and the frame's text is taken
        internal static void EndFrame()
        {
            s_pressed.Clear();
            s_typed = "";
        }
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
