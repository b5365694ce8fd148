// Stand-in for Unity's UnityEngine.Input and TouchScreenKeyboard (the engine is not rebuilt here): the host sets keys, mouse and touches for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Began = 0,
        Ended = 3
    }

    public enum DeviceOrientation
    {
        Unknown = 0,
        LandscapeLeft = 3,
        FaceUp = 5,
        FaceDown = 6
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();
        private static readonly HashSet<int> _buttonsDown = new HashSet<int>();
        private static readonly HashSet<int> _buttonsUp = new HashSet<int>();
        private static Touch[] _touches = new Touch[0];

        /// <summary>Settable by the host; kept across frames.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool touchSupported { get; set; }

        public static DeviceOrientation deviceOrientation { get; set; }

        public static Touch[] touches
        {
            get { return (Touch[])_touches.Clone(); }
        }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _keysUp.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return _buttonsDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return _buttonsUp.Contains(button);
        }

        /// <summary>Stand-in: GetKeyUp(key) is true until the end of the next frame.</summary>
        public static void PressKeyUp(KeyCode key)
        {
            _keysUp.Add(key);
        }

        /// <summary>Stand-in: GetMouseButtonDown (down) or GetMouseButtonUp (up) is true until the end of the next frame.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            (down ? _buttonsDown : _buttonsUp).Add(button);
        }

        /// <summary>Stand-in: the touches seen until the end of the next frame.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches;
        }

        internal static void EndFrame()
        {
            _keysUp.Clear();
            _buttonsDown.Clear();
            _buttonsUp.Clear();
            _touches = new Touch[0];
        }
    }

    public static class TouchScreenKeyboard
    {
        /// <summary>Settable by the host: whether the on-screen keyboard is open.</summary>
        public static bool visible { get; set; }
    }
}
