namespace Quarelio.Unity.Network
{
    /// <summary>
    /// Marks a network transport.
    /// </summary>
    public interface INetwork
    {
    }
}
