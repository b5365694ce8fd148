// Stand-in for Unity's UnityEngine.Time (the engine is not rebuilt here): game time advanced by EngineLoop.Tick, real clock from a Stopwatch.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();

        // Summed in double so that many frames do not drift.
        private static double _time;

        public static float time
        {
            get { return (float)_time; }
        }

        public static float deltaTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)_clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            _time += deltaTime;
        }
    }
}
