// Stand-in for UnityEngine.Input: the device is the host's; a tap presses mouse button 0, else it answers idle.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        Tab = 9,
        LeftShift = 304
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        private static int pressedFrame = -1;

        // For the host: the player's tap, mouse button 0 going down in the next frame.
        public static void Press()
        {
            pressedFrame = EngineLoop.frameCount + 1;
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        internal static void Clear()
        {
            mousePosition = Vector3.zero;
            pressedFrame = -1;
        }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && EngineLoop.frameCount == pressedFrame;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return false;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }
    }
}
