// Stand-in for the engine's clock: EngineHost.RunFrame advances it.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }

        // The stand-in's time never runs slow, so unscaled time is the frame's time.
        public static float unscaledDeltaTime
        {
            get { return deltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return time; }
        }
    }

    public static class Screen
    {
        public static float dpi = 320f;
        public static int width = 1280;
        public static int height = 720;
    }
}
