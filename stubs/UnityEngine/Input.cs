// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode (engine stand-in): no keyboard; the screen's one finger
// (read as the mouse, as Unity does for the first touch) is pressed and lifted by the host through TouchScreen.
using System;

namespace UnityEngine
{
    public enum KeyCode { Backspace = 8, Escape = 27 }

    public enum TouchPhase { Moved = 1 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => 0;
        public static Vector3 mousePosition => TouchScreen.s_position;
        public static Vector3 acceleration => Vector3.zero;

        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButton(int button) => button == 0 && TouchScreen.s_down;

        // True in the frame in which the finger went down.
        public static bool GetMouseButtonDown(int button)
        {
            if (button != 0 || !TouchScreen.s_down) return false;
            if (TouchScreen.s_downFrame < 0) TouchScreen.s_downFrame = Time.frameCount;
            return TouchScreen.s_downFrame == Time.frameCount;
        }

        public static Touch GetTouch(int index) =>
            throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds: there are no touches.");
    }

    // The host's finger on the screen: pressed at a screen point (pixels from the bottom left), held over frames, lifted.
    public static class TouchScreen
    {
        internal static bool s_down;
        internal static int s_downFrame = -1;
        internal static Vector3 s_position;

        public static void Press(Vector3 screenPoint)
        {
            s_down = true;
            s_downFrame = -1;
            s_position = screenPoint;
        }

        public static void Release() => s_down = false;
    }
}
