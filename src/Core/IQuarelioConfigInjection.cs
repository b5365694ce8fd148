namespace Quarelio.Common.Injection
{
    public interface IQuarelioConfigInjection : IInjection
    {
        /// <summary>
        /// Folder where the library keeps its cached files.
        /// </summary>
        string CachePath { get; }

        bool EnableVerboseLog { get; }
    }
}
