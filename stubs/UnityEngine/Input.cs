// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode (engine stand-in): there is no touch screen or keyboard, so no input.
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
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector3 acceleration => Vector3.zero;

        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;

        public static Touch GetTouch(int index) =>
            throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds: there are no touches.");
    }
}
