using System;

namespace Quarelio.Reflection
{
    public static class CustomAttribute
    {
        /// <summary>
        /// The attribute of type T on the type (or inherited from a base), or null.
        /// </summary>
        public static T GetCustomAttribute<T>(Type type) where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(type, typeof(T));
        }
    }
}
