namespace Quarelio.Common.Injection
{
    /// <summary>
    /// Marks a service that is plugged into the library from outside.
    /// </summary>
    public interface IInjection
    {
    }
}
