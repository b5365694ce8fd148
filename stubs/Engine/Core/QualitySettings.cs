// Stand-in for Unity's UnityEngine.QualitySettings (the engine is not rebuilt here): keeps the values it is given.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;

        public static int maxQueuedFrames { get; set; } = 2;
    }
}
