// Stand-in for the engine (Unity): Input (keys, mouse, scroll, fed by the host), KeyCode and Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keyboard and mouse state of the current frame. The host queues presses, holds and releases; each
    /// frame takes them in at its start. A key pressed for one frame is down that frame and released the next.
    /// Mouse buttons are the keys Mouse0..Mouse2.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> ReleaseNext = new HashSet<KeyCode>();
        private static readonly List<(char op, KeyCode key)> Queue = new List<(char, KeyCode)>();
        private static float _queuedScroll;

        /// <summary>
        /// The keys pressed down this frame, in the order they were queued (the first one reaches OnGUI).
        /// </summary>
        internal static readonly List<KeyCode> DownOrder = new List<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool anyKeyDown => Down.Count > 0;

        public static bool GetKey(KeyCode key) => Held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

        public static bool GetMouseButton(int button) => Held.Contains(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => Down.Contains(KeyCode.Mouse0 + button);

        /// <summary>'p' press for one frame, 'h' hold, 'r' release.</summary>
        internal static void Enqueue(char op, KeyCode key) => Queue.Add((op, key));

        internal static void EnqueueScroll(float delta) => _queuedScroll += delta;

        /// <summary>
        /// Takes in what the host queued: keys pressed last frame for one frame are let go, queued presses
        /// and holds go down, releases let go.
        /// </summary>
        internal static void BeginFrame()
        {
            Down.Clear();
            DownOrder.Clear();
            foreach (KeyCode key in ReleaseNext)
            {
                Held.Remove(key);
            }
            ReleaseNext.Clear();
            foreach ((char op, KeyCode key) in Queue)
            {
                if (op == 'r')
                {
                    Held.Remove(key);
                    continue;
                }
                if (op == 'p' && !Held.Contains(key)) ReleaseNext.Add(key);
                if (op == 'h' && Held.Contains(key)) continue;
                Held.Add(key);
                if (Down.Add(key)) DownOrder.Add(key);
            }
            Queue.Clear();
            mouseScrollDelta = new Vector2(0f, _queuedScroll);
            _queuedScroll = 0f;
        }

        internal static void Reset()
        {
            Held.Clear();
            Down.Clear();
            DownOrder.Clear();
            ReleaseNext.Clear();
            Queue.Clear();
            _queuedScroll = 0f;
            mouseScrollDelta = new Vector2(0f, 0f);
            mousePosition = new Vector3(0f, 0f, 0f);
        }
    }

    /// <summary>
    /// Keys by name, and the mouse buttons Mouse0..Mouse2.
    /// </summary>
    public enum KeyCode
    {
        None,
        Backspace, Tab, Return, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Minus, Equals, KeypadPlus, KeypadMinus,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0, Mouse1, Mouse2
    }

    /// <summary>
    /// The screen: 1920 by 1080 pixels.
    /// </summary>
    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;

        public static bool fullScreen { get; set; } = true;
    }
}
