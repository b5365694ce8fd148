// Stand-in for Unity's UnityEngine.Time (the engine is not rebuilt here): game time advanced by EngineLoop.Tick, real clock from a Stopwatch.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();

        // Summed in double so that many frames do not drift.
        private static double _time;
        private static double _unscaledTime;

        public static float time
        {
            get { return (float)_time; }
        }

        public static float deltaTime { get; private set; }

        public static float unscaledTime
        {
            get { return (float)_unscaledTime; }
        }

        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        public static float realtimeSinceStartup
        {
            get { return (float)_clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            _unscaledTime += dt;
            deltaTime = dt * timeScale;
            _time += deltaTime;
        }
    }
}
