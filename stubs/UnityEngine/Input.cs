// Stand-in for the Unity engine's input and screen (Input, Touch, KeyCode, Screen): state is fed by the text host each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt, LeftApple, RightApple
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        internal static Vector3 s_acceleration = new Vector3(0, 0, -1);
        static HashSet<KeyCode> s_prevHeld = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static List<Vector2> s_fingers = new List<Vector2>();
        static Touch[] s_touches = new Touch[0];
        static Vector3 s_mouse;

        // Fingers now down, in GUI coords (y-down); fingerId = index in the list.
        internal static void SetTouches(List<Vector2> guiPoints) { s_fingers = new List<Vector2>(guiPoints); }

        internal static void SetMouse(Vector2 guiPoint) { s_mouse = new Vector3(guiPoint.x, Screen.height - guiPoint.y, 0); }

        internal static void BeginFrame()
        {
            s_down = new HashSet<KeyCode>(s_held); s_down.ExceptWith(s_prevHeld);
            s_up = new HashSet<KeyCode>(s_prevHeld); s_up.ExceptWith(s_held);
            s_prevHeld = new HashSet<KeyCode>(s_held);

            Touch[] touches = new Touch[s_fingers.Count];
            for (int i = 0; i < touches.Length; i++)
            {
                Vector2 p = new Vector2(s_fingers[i].x, Screen.height - s_fingers[i].y);
                // Phase here is only Began, Moved or Stationary, matched by list index, so a
                // lifted finger just vanishes and the fingers after it shift index; Unity reports
                // Ended or Canceled for it and keeps each fingerId stable.
                TouchPhase phase = TouchPhase.Began;
                if (i < s_touches.Length)
                    phase = s_touches[i].position.x == p.x && s_touches[i].position.y == p.y ? TouchPhase.Stationary : TouchPhase.Moved;
                touches[i] = new Touch { fingerId = i, position = p, phase = phase };
            }
            s_touches = touches;
        }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static Vector3 acceleration { get { return s_acceleration; } }
        public static Vector3 mousePosition { get { return s_mouse; } }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        static int s_width = 800, s_height = 480;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static float dpi { get { return 0; } }
        public static Resolution[] resolutions { get { return new[] { new Resolution { width = s_width, height = s_height } }; } }

        /// <summary>
        /// The fullscreen flag is ignored here, unlike Unity, which applies it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { s_width = width; s_height = height; }
    }
}
