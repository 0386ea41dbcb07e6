// Stand-in for Unity: Time, from a fixed simulated frame of 1/60 s (not the wall clock), so runs repeat.
namespace UnityEngine
{
    public static class Time
    {
        internal const float frameTime = 1f / 60f;
        internal const float fixedDeltaTime = 0.02f;

        internal static double now;           // scaled time at the start of this frame
        internal static double fixedNow;      // scaled time of the current fixed step
        internal static double unscaledNow;
        internal static float scaledDelta;
        internal static bool inFixedStep;
        static float scale = 1f;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }

        public static float unscaledDeltaTime { get { return frameTime; } }

        public static float time { get { return (float)(inFixedStep ? fixedNow : now); } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        public static int frameCount { get; internal set; }

        // Step 3 of a frame.
        internal static void Advance()
        {
            scaledDelta = frameTime * scale;
            now += scaledDelta;
            unscaledNow += frameTime;
        }

        internal static void Reset()
        {
            now = fixedNow = unscaledNow = 0;
            scaledDelta = 0f;
            inFixedStep = false;
            scale = 1f;
            frameCount = 0;
        }
    }
}
