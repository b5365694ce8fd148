namespace Quarelio.Unity.Network.Socket
{
    /// <summary>
    /// The socket service that ModuleHandler.Socket gives; the library ships no socket transport.
    /// </summary>
    public class SocketHandler : Singleton<SocketHandler>
    {
    }
}
