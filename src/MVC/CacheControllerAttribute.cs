using System;

namespace Quarelio.Unity.MVC
{
    /// <summary>
    /// Marks a controller type whose instance is registered and shared, instead of made anew.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CacheControllerAttribute : Attribute
    {
    }
}
