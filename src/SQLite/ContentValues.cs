using System;
using System.Collections.Generic;
using Quarelio.Reflection;

namespace Quarelio.Unity.SQLite
{
    /// <summary>
    /// One row: column name to value, in insertion order.
    /// </summary>
    public class ContentValues
    {
        public Dictionary<string, object> Values { get; }

        /// <summary>
        /// copyValues true keeps a copy of values; false keeps the given dictionary itself.
        /// </summary>
        public ContentValues(Dictionary<string, object> values, bool copyValues)
        {
            Values = copyValues ? new Dictionary<string, object>(values) : values;
        }

        /// <summary>
        /// A new T with each value set on its field or property of the same name, converted to the
        /// member's type; keys without a member are ignored.
        /// </summary>
        public T ToObject<T>()
        {
            // Boxed once, so a struct T is filled in place too.
            object obj = Activator.CreateInstance<T>();
            foreach (var pair in Values)
                MemberValue.Set(obj, pair.Key, pair.Value);
            return (T)obj;
        }
    }
}
