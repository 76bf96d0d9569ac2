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
        public int tapCount { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27,
        I = 105, L = 108, O = 111, X = 120, Z = 122
    }

    public static class Input
    {
        static readonly Queue<Touch[]> _touchFrames = new Queue<Touch[]>();
        static readonly Queue<KeyCode> _keyQueue = new Queue<KeyCode>();
        static Touch[] _touches = new Touch[0];
        static KeyCode _keyDown = KeyCode.None;
        static Vector2 _lastTouch;

        public static Touch[] touches { get { return _touches.ToArray(); } }
        public static int touchCount { get { return _touches.Length; } }

        public static bool GetKeyDown(KeyCode key) { return _keyDown == key; }
        /// <summary>
        /// GetKey is true only in the one frame a queued key is handed out, the same as GetKeyDown
        /// here, while Unity's GetKey stays true every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return _keyDown == key; }

        public static Vector3 mousePosition { get { return _touches.Length > 0 ? (Vector3)_touches[0].position : (Vector3)_lastTouch; } }
        /// <summary>
        /// Only button 0 can ever report pressed in this stub; Unity also reports the right and
        /// middle mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && _touches.Length > 0 && _touches[0].phase == TouchPhase.Began; }
        public static bool GetMouseButton(int button)
        {
            return button == 0 && _touches.Length > 0 && _touches[0].phase != TouchPhase.Ended && _touches[0].phase != TouchPhase.Canceled;
        }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _touches.Length > 0 && _touches[0].phase == TouchPhase.Ended; }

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
        internal static void Reset() { _touchFrames.Clear(); _keyQueue.Clear(); _touches = new Touch[0]; _keyDown = KeyCode.None; }
    }
}
