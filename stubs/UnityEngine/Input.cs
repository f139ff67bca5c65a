// Stand-in for the Unity engine (UnityEngine.Input): a device nobody touches: no touches, no keys, no mouse buttons; the host moves the pointer.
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
        public static string inputString => "";

        public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
    }

    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
