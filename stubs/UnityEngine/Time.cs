// Stand-in for the Unity engine (UnityEngine.Time): frame-based time; each EngineLoop frame is 1/60 s of unscaled time.
namespace UnityEngine
{
    /// <summary>
    /// Advances by a fixed 1/60 s per frame; realtimeSinceStartup is that frame-counted unscaled
    /// time, not wall-clock time as in Unity.
    /// </summary>
    public static class Time
    {
        const float FrameSeconds = 1f / 60f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameSeconds;
            unscaledTime += FrameSeconds;
            deltaTime = FrameSeconds * timeScale;
            time += deltaTime;
        }
    }
}
