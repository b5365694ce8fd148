/*
 * Adds two more entries to the static service access point, each forwarding to a singleton: the
 * sound handler and the EsCoroutine runner.
 */
namespace Quarelio.Unity
{
    public static partial class ModuleHandler
    {
        public static Quarelio.Unity.Sounds.SoundHandler Sound
        {
            get
            {
                return Quarelio.Unity.Sounds.SoundHandler.Instance;
            }
        }

        public static EsCoroutine Coroutine
        {
            get
            {
                return EsCoroutine.Instance;
            }
        }
    }
}
