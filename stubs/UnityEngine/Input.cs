// Stand-in for UnityEngine.Input: a state the host sets (keys, mouse buttons, pointer); nothing is pressed by default.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Return = 13, Escape = 27, KeypadEnter = 271, RightArrow = 275, LeftArrow = 276 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public TouchPhase phase; }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>(), lastButtons = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Always 0, so no touch is ever reported; Unity counts the device's touches.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");

        /// <summary>The host presses or releases a key; GetKeyDown/Up see the change until the frame ends.</summary>
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) keys.Add(key); else keys.Remove(key); }
        public static void SetMouseButton(int button, bool pressed) { if (pressed) buttons.Add(button); else buttons.Remove(button); }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetMouseButton(int button) => buttons.Contains(button);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button) && !lastButtons.Contains(button);
        public static bool GetMouseButtonUp(int button) => !buttons.Contains(button) && lastButtons.Contains(button);

        /// <summary>
        /// Down and Up results last until this runs, unlike Unity, where they hold for one frame.
        /// </summary>
        internal static void EndOfFrame()
        {
            lastKeys.Clear();
            lastKeys.UnionWith(keys);
            lastButtons.Clear();
            lastButtons.UnionWith(buttons);
        }
        internal static void Reset()
        {
            keys.Clear();
            buttons.Clear();
            EndOfFrame();
            mousePosition = default;
        }
    }
}
