// Stand-in for UnityEngine.Input: the keys, mouse and touches the host sets for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<int> s_mouseDown = new HashSet<int>();
        private static readonly HashSet<int> s_mouseHeld = new HashSet<int>();
        private static readonly Gyroscope s_gyro = new Gyroscope();

        public static Vector3 mousePosition { get; set; }
        public static bool anyKey { get { return s_held.Count > 0 || s_mouseHeld.Count > 0; } }
        public static bool anyKeyDown { get { return s_down.Count > 0 || s_mouseDown.Count > 0; } }
        public static Gyroscope gyro { get { return s_gyro; } }
        public static int touchCount { get { return 0; } }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return s_mouseDown.Contains(button); }
        public static bool GetMouseButton(int button) { return s_mouseHeld.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static float GetAxis(string axis) { return 0f; }
        public static float GetAxisRaw(string axis) { return 0f; }
        public static bool GetButtonDown(string button) { return false; }

        /// <summary>The host presses a key for the next frame (e.g. Escape, Android's back).</summary>
        public static void PressKey(KeyCode key) { s_down.Add(key); s_held.Add(key); }

        /// <summary>The host presses a mouse button (a touch) for the next frame.</summary>
        public static void PressMouse(int button) { s_mouseDown.Add(button); s_mouseHeld.Add(button); }

        /// <summary>Releases what was pressed: called after the frame that saw it.</summary>
        public static void ReleaseAll()
        {
            s_down.Clear(); s_held.Clear(); s_mouseDown.Clear(); s_mouseHeld.Clear();
        }
    }
}
