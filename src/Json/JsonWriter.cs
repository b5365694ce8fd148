using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Quarelio.Common.Configuration;
using Quarelio.Common.Injection;

namespace Quarelio.Json
{
    /// <summary>
    /// The library's JSON writer; the reader is in JsonReader.cs.
    /// </summary>
    public static partial class JsonUtil
    {
        /// <summary>
        /// Compact JSON; every non-ASCII character is written as \uXXXX.
        /// </summary>
        public static string Serialize(object value)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, value, false, 0);
            return sb.ToString();
        }

        public static string ToJson(this object value)
        {
            return Serialize(value);
        }

        /// <summary>
        /// Same as ToJson, indented for logs.
        /// </summary>
        public static string ToJsonFormat(this object value)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, value, true, 0);
            return sb.ToString();
        }

        /// <summary>
        /// Replaces each \uXXXX escape with its character.
        /// </summary>
        public static string JsonUnicodeToUTF8(string json)
        {
            // An escaped backslash is matched too and kept, so "\\u0041" (a backslash, then "u0041") stays.
            return Regex.Replace(json, @"\\\\|\\u([0-9a-fA-F]{4})",
                m => m.Groups[1].Success ? ((char)int.Parse(m.Groups[1].Value, NumberStyles.HexNumber)).ToString() : m.Value);
        }

        static void Write(StringBuilder sb, object value, bool pretty, int depth)
        {
            JsonInfoType info;
            // Read fresh on every call, so until an injection is registered, engine value types
            // fall through to the dictionary, enumerable or plain-object branches.
            IQuarelioJsonInjection injection = QuarelioInjection.Json;
            // The order of these tests matters. Strings come before IEnumerable because a string
            // enumerates its chars. The injection check comes before IDictionary and IEnumerable,
            // and IDictionary comes before IEnumerable, so a dictionary becomes an object and not
            // an array of entries. Enums print their underlying integer, not their name. The
            // engine's own == treats a destroyed engine object as null, so such an object is
            // written as null.
            if (value == null)
                sb.Append("null");
            else if (value is string || value is char)
                WriteString(sb, value.ToString());
            else if (value is bool)
                sb.Append((bool)value ? "true" : "false");
            else if (value is Enum)
                sb.Append(Convert.ToString(Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())), CultureInfo.InvariantCulture));
            else if (value.GetType().IsPrimitive || value is decimal)
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (value is UnityEngine.Object)
                WriteString(sb, (UnityEngine.Object)value == null ? null : ((UnityEngine.Object)value).name);
            else if (injection != null && injection.TryGetPropType(value.GetType(), out info))
                WriteObject(sb, UnityMembers(value, info), pretty, depth);
            else if (value is IDictionary)
                WriteObject(sb, DictionaryMembers((IDictionary)value), pretty, depth);
            else if (value is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    NewLine(sb, pretty, depth + 1);
                    Write(sb, item, pretty, depth + 1);
                }
                // The closing newline is added only after at least one element, so an empty list
                // prints [] even in pretty mode.
                if (!first) NewLine(sb, pretty, depth);
                sb.Append(']');
            }
            else
                WriteObject(sb, ObjectMembers(value), pretty, depth);
        }

        /// <summary>
        /// The members sequence is consumed once and lazily, so reflection getters run while their
        /// key is being written.
        /// </summary>
        static void WriteObject(StringBuilder sb, IEnumerable<KeyValuePair<string, object>> members, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, object> member in members)
            {
                if (!first) sb.Append(',');
                first = false;
                NewLine(sb, pretty, depth + 1);
                WriteString(sb, member.Key);
                sb.Append(pretty ? ": " : ":");
                Write(sb, member.Value, pretty, depth + 1);
            }
            // The same rule as for arrays applies: an empty object prints {} with no inner line
            // break.
            if (!first) NewLine(sb, pretty, depth);
            sb.Append('}');
        }

        static void NewLine(StringBuilder sb, bool pretty, int depth)
        {
            // At depth 2 in pretty mode this appends a newline and 8 spaces. In compact mode it
            // appends nothing, which keeps Serialize's output on one line.
            if (pretty) sb.Append('\n').Append(' ', depth * 4);
        }

        static void WriteString(StringBuilder sb, string text)
        {
            // A null string becomes the bare literal null, which is how a destroyed engine object
            // ends up as null.
            if (text == null)
            {
                sb.Append("null");
                return;
            }
            sb.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20 || c > 0x7E) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>
        /// Keys are turned into strings with the invariant culture, so an int key 3 becomes "3" and
        /// a double key 1.5 becomes "1.5". Two keys that print alike produce duplicate JSON keys.
        /// </summary>
        static IEnumerable<KeyValuePair<string, object>> DictionaryMembers(IDictionary dict)
        {
            foreach (DictionaryEntry entry in dict)
                yield return new KeyValuePair<string, object>(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), entry.Value);
        }

        /// <summary>
        /// Public fields come first, then public properties, each in reflection order, and
        /// inherited public members are included. Static members, indexers and write-only
        /// properties are skipped.
        /// </summary>
        static IEnumerable<KeyValuePair<string, object>> ObjectMembers(object value)
        {
            Type t = value.GetType();
            foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsDefined(typeof(QuarelioNonSerializedAttribute), true))
                    yield return new KeyValuePair<string, object>(field.Name, field.GetValue(value));
            }
            foreach (PropertyInfo prop in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // A struct's property of its own type (e.g. normalized) is computed and would recurse for ever.
                if (prop.GetGetMethod() != null && prop.GetIndexParameters().Length == 0 &&
                    !prop.IsDefined(typeof(QuarelioNonSerializedAttribute), true) && !(t.IsValueType && prop.PropertyType == t))
                    yield return new KeyValuePair<string, object>(prop.Name, prop.GetValue(value, null));
            }
        }

        /// <summary>
        /// An engine value type by its component fields, under the engine's names.
        /// </summary>
        static IEnumerable<KeyValuePair<string, object>> UnityMembers(object value, JsonInfoType info)
        {
            // Each pair of related types shares one name list. Unknown, or any value without a
            // case, gets no names and so writes an empty object.
            string[] names;
            switch (info)
            {
                case JsonInfoType.Vector2: case JsonInfoType.Vector2Int: names = new[] { "x", "y" }; break;
                case JsonInfoType.Vector3: case JsonInfoType.Vector3Int: names = new[] { "x", "y", "z" }; break;
                case JsonInfoType.Vector4: case JsonInfoType.Quaternion: names = new[] { "x", "y", "z", "w" }; break;
                case JsonInfoType.Color: case JsonInfoType.Color32: names = new[] { "r", "g", "b", "a" }; break;
                case JsonInfoType.Rect: case JsonInfoType.RectInt: names = new[] { "x", "y", "width", "height" }; break;
                case JsonInfoType.Bounds: case JsonInfoType.BoundsInt: names = new[] { "center", "size" }; break;
                case JsonInfoType.Ray: case JsonInfoType.Ray2D: names = new[] { "origin", "direction" }; break;
                default: names = new string[0]; break;
            }
            Type t = value.GetType();
            foreach (string name in names)
            {
                // Each name is looked up first as a public field and then as a public property,
                // because engine types expose components both ways (Vector3.x is a field,
                // Rect.width is a property). Nested results, such as a Bounds center, are Vector3
                // values that recurse through Write and the injection again.
                FieldInfo field = t.GetField(name, BindingFlags.Public | BindingFlags.Instance);
                yield return new KeyValuePair<string, object>(name, field != null ? field.GetValue(value) : t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance).GetValue(value, null));
            }
        }
    }
}
