namespace Quarelio.Unity.Network.Socket
{
    /// <summary>
    /// The request a socket add-on sends.
    /// </summary>
    public interface ISocketRequest
    {
    }
}
