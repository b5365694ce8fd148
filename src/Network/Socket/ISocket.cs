namespace Quarelio.Unity.Network.Socket
{
    /// <summary>
    /// A socket connection, as the game's project supplies it.
    /// </summary>
    public interface ISocket
    {
    }
}
