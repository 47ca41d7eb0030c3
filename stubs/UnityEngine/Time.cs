// Stand-in for the engine (Unity): Time, advanced by the host's frame loop.
namespace UnityEngine
{
    /// <summary>
    /// Frame time. The host advances it by its frame length each frame; deltaTime and time are scaled by
    /// timeScale, unscaledDeltaTime is not.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        /// <summary>Unscaled seconds run since the start (or the last reset).</summary>
        internal static float unscaledTimeValue;

        /// <summary>Frames run since the start (or the last reset).</summary>
        internal static int frame;

        internal static void Advance(float seconds)
        {
            frame++;
            unscaledDeltaTime = seconds;
            unscaledTimeValue += seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            unscaledTimeValue = 0f;
            frame = 0;
            timeScale = 1f;
        }
    }
}
