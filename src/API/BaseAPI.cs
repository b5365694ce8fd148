namespace Quarelio.Unity.API
{
    /// <summary>
    /// Base of the game's REST API classes; ModuleHandler.RESTful&lt;T&gt; keeps one of each.
    /// </summary>
    public abstract class BaseAPI
    {
    }
}
