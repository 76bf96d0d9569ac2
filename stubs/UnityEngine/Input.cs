// Stand-in for UnityEngine.Input: touches, keys and the mouse, fed frame by frame by the host through
// EngineHost (Swipe, Tap, Key). The mouse follows the first touch, as on a phone.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public int tapCount { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly Queue<Touch[]> _touchFrames = new Queue<Touch[]>();
        static readonly Queue<KeyCode> _keyQueue = new Queue<KeyCode>();
        static Touch[] _touches = new Touch[0];
        static KeyCode _keyDown = KeyCode.None, _keyUp = KeyCode.None;
        static Vector2 _lastTouch;

        public static bool multiTouchEnabled { get; set; }
        public static bool simulateMouseWithTouches { get; set; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static Touch[] touches { get { return _touches.ToArray(); } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        public static bool anyKey { get { return _keyDown != KeyCode.None || _touches.Length > 0; } }
        public static bool anyKeyDown { get { return _keyDown != KeyCode.None; } }

        public static bool GetKeyDown(KeyCode key) { return _keyDown == key; }
        public static bool GetKey(KeyCode key) { return _keyDown == key; }
        public static bool GetKeyUp(KeyCode key) { return _keyUp == key; }
        public static bool GetKeyDown(string key) { return GetKeyDown(KeyFromName(key)); }
        public static bool GetKey(string key) { return GetKey(KeyFromName(key)); }
        public static bool GetButtonDown(string name) { return false; }
        public static bool GetButton(string name) { return false; }
        public static float GetAxis(string name) { return 0f; }
        public static float GetAxisRaw(string name) { return 0f; }

        public static Vector3 mousePosition { get { return _touches.Length > 0 ? (Vector3)_touches[0].position : (Vector3)_lastTouch; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _touches.Length > 0 && _touches[0].phase == TouchPhase.Began; }
        public static bool GetMouseButton(int button)
        {
            return button == 0 && _touches.Length > 0 && _touches[0].phase != TouchPhase.Ended && _touches[0].phase != TouchPhase.Canceled;
        }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _touches.Length > 0 && _touches[0].phase == TouchPhase.Ended; }

        internal static KeyCode KeyFromName(string name)
        {
            KeyCode k;
            return System.Enum.TryParse(name, true, out k) ? k : KeyCode.None;
        }

        /// <summary>A finger put down at from, drawn to to over the given frames and lifted there.</summary>
        internal static void QueueStroke(Vector2 from, Vector2 to, int moveFrames)
        {
            Vector2 prev = from;
            _touchFrames.Enqueue(new[] { new Touch { fingerId = 0, position = from, phase = TouchPhase.Began, tapCount = 1 } });
            for (int i = 1; i <= moveFrames; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, i / (float)moveFrames);
                _touchFrames.Enqueue(new[] { new Touch { fingerId = 0, position = p, deltaPosition = p - prev, phase = TouchPhase.Moved, tapCount = 1 } });
                prev = p;
            }
            _touchFrames.Enqueue(new[] { new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended, tapCount = 1 } });
        }
        internal static void QueueKey(KeyCode key) { _keyQueue.Enqueue(key); }
        internal static bool Busy { get { return _touchFrames.Count > 0 || _keyQueue.Count > 0; } }

        internal static void BeginFrame()
        {
            _touches = _touchFrames.Count > 0 ? _touchFrames.Dequeue() : new Touch[0];
            foreach (Touch t in _touches) { _lastTouch = t.position; }
            _keyDown = _keyQueue.Count > 0 ? _keyQueue.Dequeue() : KeyCode.None;
        }
        internal static void EndFrame() { _keyUp = _keyDown; }
        internal static void Reset() { _touchFrames.Clear(); _keyQueue.Clear(); _touches = new Touch[0]; _keyDown = _keyUp = KeyCode.None; }
    }
}
