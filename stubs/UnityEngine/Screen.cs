// Stand-in for UnityEngine.Screen: the device is the host's text screen, which stands for a landscape phone
// screen of a fixed size.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static ScreenOrientation orientation
        {
            // Fixed; Unity's follows the device.
            get { return ScreenOrientation.LandscapeLeft; }
        }
    }
}
