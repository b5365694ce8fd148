// Stand-in for Unity's UnityEngine.Screen (the engine is not rebuilt here): the size is set by the host, 1920x1080 by default.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920;

        public static int height { get; set; } = 1080;
    }
}
