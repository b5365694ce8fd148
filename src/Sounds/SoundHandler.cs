namespace Quarelio.Unity.Sounds
{
    /// <summary>
    /// The sound service that ModuleHandler.Sound gives.
    /// </summary>
    public class SoundHandler : Singleton<SoundHandler>
    {
    }
}
