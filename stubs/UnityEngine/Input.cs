// Stand-in for the Unity engine (UnityEngine): Input (the mouse and keys as the host sets them; no touches or axes), Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // What the host set, applied at the start of the next frame.
        static Vector2 _pendingMouse;
        static bool _pendingButton;
        internal static readonly HashSet<KeyCode> PendingKeys = new HashSet<KeyCode>();

        static bool _button, _buttonDown, _buttonUp;
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// There are never any touches, unlike a touch screen in Unity, so taps arrive only as
        /// mouse button 0.
        /// </summary>
        public static Touch[] touches { get; } = new Touch[0];
        public static int touchCount => touches.Length;

        public static bool GetMouseButtonDown(int button) => button == 0 && _buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && _buttonUp;
        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);
        /// <summary>
        /// Always gives 0 and never checks the name, whereas Unity reads the axes set in its input
        /// manager.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;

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
        }

        internal static void Clear()
        {
            _pendingMouse = Vector2.zero;
            _pendingButton = _button = _buttonDown = _buttonUp = false;
            PendingKeys.Clear();
            _keys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Ended, Canceled }

    public enum KeyCode { Escape = 27, A = 97, C = 99, D = 100, F = 102, G = 103, H = 104, L = 108, P = 112, R = 114, U = 117, V = 118, W = 119, X = 120 }
}
