// Stands in for the Unity engine's Input: touches and keys the host feeds for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27, A = 97 }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static List<Touch> touches = new List<Touch>(), nextTouches = new List<Touch>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), nextDown = new HashSet<KeyCode>();

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        // Host feed, for the next frame.
        public static void AddTouch(Vector2 position, TouchPhase phase) => nextTouches.Add(new Touch { position = position, phase = phase });
        public static void SetKeyDown(KeyCode key) => nextDown.Add(key);

        // The fed input becomes this frame's; after the frame it is gone.
        internal static void BeginFrame()
        {
            (touches, nextTouches) = (nextTouches, touches);
            (up, nextUp) = (nextUp, up);
            (down, nextDown) = (nextDown, down);
        }
        internal static void EndFrame() { touches.Clear(); up.Clear(); down.Clear(); }
        internal static void Clear() { EndFrame(); nextTouches.Clear(); nextUp.Clear(); nextDown.Clear(); }
    }
}
