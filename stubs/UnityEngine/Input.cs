// Stand-in for the Unity engine (UnityEngine): Input (mouse, touches, keys, axes as the host sets them), Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // What the host set, applied at the start of the next frame.
        static Vector2 _pendingMouse;
        static bool _pendingButton;
        internal static readonly HashSet<KeyCode> PendingKeys = new HashSet<KeyCode>();
        internal static Touch[] PendingTouches = new Touch[0];
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        static bool _button, _buttonDown, _buttonUp;
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;

        public static bool GetMouseButtonDown(int button) => button == 0 && _buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && _buttonUp;
        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var v) ? v : 0f;

        internal static void SetMouse(Vector2 position, bool down)
        {
            _pendingMouse = position;
            _pendingButton = down;
        }

        internal static void BeginFrame()
        {
            mousePosition = new Vector3(_pendingMouse.x, _pendingMouse.y, 0f);
            _buttonDown = _pendingButton && !_button;
            _buttonUp = !_pendingButton && _button;
            _button = _pendingButton;
            _keys.Clear();
            _keys.UnionWith(PendingKeys);
            PendingKeys.Clear();
            touches = PendingTouches;
        }

        internal static void Clear()
        {
            _pendingMouse = Vector2.zero;
            _pendingButton = _button = _buttonDown = _buttonUp = false;
            PendingKeys.Clear();
            _keys.Clear();
            Axes.Clear();
            PendingTouches = touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}
