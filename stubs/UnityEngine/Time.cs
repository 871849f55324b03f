// Stand-in for UnityEngine.Time: a fixed step per Host.Frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD, fixedTimeD;
        internal static bool inFixedStep;

        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// This is fixed at 0.02 here, while Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : Host.FrameTime * timeScale;
        public static float unscaledDeltaTime => Host.FrameTime;
        public static float time => (float)(inFixedStep ? fixedTimeD : timeD);
        public static float unscaledTime => (float)unscaledTimeD;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeD = unscaledTimeD = fixedTimeD = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
