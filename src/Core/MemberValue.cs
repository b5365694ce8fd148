using System;
using System.Globalization;
using System.Reflection;

namespace Quarelio.Reflection
{
    /// <summary>
    /// Reads and writes a field or property by name (public or not, static or not, declared on
    /// the type or a base), converting values to the member's type.
    /// </summary>
    internal static class MemberValue
    {
        private const BindingFlags AnyMember = BindingFlags.Public | BindingFlags.NonPublic
            | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        public static object Get(object target, string name)
        {
            var member = Find(target.GetType(), name);
            if (member is FieldInfo field) return field.GetValue(target);
            if (member is PropertyInfo property) return property.GetValue(target);
            return null;
        }

        /// <summary>
        /// Does nothing when the type has no member of that name.
        /// </summary>
        public static void Set(object target, string name, object value)
        {
            var member = Find(target.GetType(), name);
            if (member is FieldInfo field) field.SetValue(target, ChangeType(value, field.FieldType));
            else if (member is PropertyInfo property) property.SetValue(target, ChangeType(value, property.PropertyType));
        }

        /// <summary>
        /// The value as the given type: null stays null, enums come from a name or a number,
        /// a number or text becomes the number, text, bool... the type asks for.
        /// </summary>
        public static object ChangeType(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
            {
                if (value is string name) return Enum.Parse(type, name, true);
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            // SQLite keeps a bool as a number; as text it may be "1" or "0".
            if (type == typeof(bool) && value is string text && long.TryParse(text, out long number))
                return number != 0;
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static MemberInfo Find(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                MemberInfo member = t.GetField(name, AnyMember);
                if (member == null) member = t.GetProperty(name, AnyMember);
                if (member != null) return member;
            }
            return null;
        }
    }
}
