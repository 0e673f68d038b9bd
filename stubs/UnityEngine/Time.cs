// Stand-in for UnityEngine.Time: game time from the fixed-step frame loop (EngineLoop).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return EngineLoop.time; } }
        public static float unscaledTime { get { return EngineLoop.unscaledTime; } }
        public static float deltaTime { get { return EngineLoop.deltaTime; } }
        public static float unscaledDeltaTime { get { return EngineLoop.FrameStep; } }
        /// <summary>
        /// No setter here, unlike Unity, where fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return EngineLoop.FrameStep; } }
        public static int frameCount { get { return EngineLoop.frameCount; } }

        public static float timeScale
        {
            get { return EngineLoop.timeScale; }
            set { EngineLoop.timeScale = value; }
        }
    }
}
