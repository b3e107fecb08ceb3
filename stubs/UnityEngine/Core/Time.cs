// Stand-in for the Unity engine: Time, advanced by EngineLoop.Step.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float dt, udt;
        internal static bool inFixed;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
        public static float unscaledDeltaTime { get { return udt; } }
        /// <summary>
        /// smoothDeltaTime is the raw frame delta here, with no smoothing as in Unity.
        /// </summary>
        public static float smoothDeltaTime { get { return dt; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// fixedTime always equals time here; Unity gives the time the latest fixed step began.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            udt = unscaled;
            dt = System.Math.Min(unscaled, maximumDeltaTime) * timeScale;
            time += dt;
            unscaledTime += unscaled;
            timeSinceLevelLoad += dt;
        }

        internal static void LevelLoaded() { timeSinceLevelLoad = 0f; }
    }
}
