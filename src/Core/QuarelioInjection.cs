using Quarelio.Common.Injection;

namespace Quarelio.Common.Configuration
{
    /// <summary>
    /// The services registered for the library; QuarelioApplication sets the Unity ones at start.
    /// </summary>
    public static class QuarelioInjection
    {
        public static IQuarelioConfigInjection Configuration { get; set; }

        public static IQuarelioLogsInjection Logs { get; set; }

        public static IQuarelioJsonInjection Json { get; set; }
    }
}
