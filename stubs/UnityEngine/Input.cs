// Stand-in for the Unity engine: Input as the host sets it for each frame (mouse, keys, touches, axes).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended = 3 }

    public enum KeyCode { Space = 32 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static bool held, last, down, up;
        internal static Vector3 mouse, lastMouse;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 is tracked here, so any other button reads as not held, while Unity
        /// reports the other buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        // At the start of each frame: changes since the last frame.
        internal static void Tick()
        {
            down = held && !last;
            up = !held && last;
            last = held;
            // Mouse axes are taken from the cursor movement since the last frame, scaled by 0.1.
            axes["Mouse X"] = (mouse.x - lastMouse.x) * 0.1f;
            axes["Mouse Y"] = (mouse.y - lastMouse.y) * 0.1f;
            lastMouse = mouse;
            pressed = new HashSet<KeyCode>(keys);
            pressed.ExceptWith(lastKeys);
            lastKeys = new HashSet<KeyCode>(keys);
        }

        internal static void Reset()
        {
            held = last = down = up = false;
            mouse = lastMouse = Vector3.zero;
            keys.Clear(); lastKeys.Clear(); pressed.Clear(); axes.Clear();
            touches = new Touch[0];
        }
    }
}
