// Stand-in for UnityEngine.Input: the device is the host's; with no pointer or keys pressed it answers idle.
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

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        internal static void Clear()
        {
            mousePosition = Vector3.zero;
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
            return false;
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
