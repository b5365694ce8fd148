/*
 * Turns JSON text into objects in two passes. Parse walks the text with one shared index and
 * builds plain nodes, then ToType maps those nodes onto the asked type, recursing through lists,
 * dictionaries and objects. A registered QuarelioInjection.Json gets the first chance at the root
 * object and at each object node of a type it knows. Scalars go through MemberValue.ChangeType, so
 * JSON values convert the same way as the model setters. Every syntax error is a FormatException
 * that names the character and its position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Quarelio.Common.Configuration;
using Quarelio.Common.Injection;
using Quarelio.Reflection;

namespace Quarelio.Json
{
    /// <summary>
    /// The library's JSON reader: text to nodes (Dictionary&lt;string, object&gt;, List&lt;object&gt;, string,
    /// long or double, bool, null), then nodes onto the asked type.
    /// </summary>
    public static partial class JsonUtil
    {
        /// <summary>
        /// Throws FormatException on malformed JSON.
        /// </summary>
        public static T JsonToObject<T>(this string json)
        {
            object node = Parse(json);
            IQuarelioJsonInjection injection = QuarelioInjection.Json;
            T value;
            // Only an object at the root is offered to the injection. An array or scalar root, or
            // an object the injection declines, goes on to reflection.
            if (node is Dictionary<string, object> && injection != null && injection.TryGetValue((Dictionary<string, object>)node, out value))
                return value;
            return (T)ToType(node, typeof(T));
        }

        static object ToType(object node, Type t)
        {
            // JSON null becomes the default for a non-nullable value type, such as 0 or false, and
            // null for anything else.
            if (node == null)
                return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            t = Nullable.GetUnderlyingType(t) ?? t;
            // Parsed integers are long, so an int target is not matched here. ToType ends at
            // ChangeType instead, and 5L becomes 5.
            if (t.IsInstanceOfType(node))
                return node;
            Dictionary<string, object> dict = node as Dictionary<string, object>;
            List<object> list = node as List<object>;
            IQuarelioJsonInjection injection = QuarelioInjection.Json;
            JsonInfoType info;
            if (dict != null && injection != null && injection.TryGetPropType(t, out info))
                return injection.ConvertData(dict, info);
            if (list != null)
                return ToList(list, t);
            if (dict != null)
                return typeof(IDictionary).IsAssignableFrom(t) ? ToDictionary(dict, t) : ToObject(dict, t);
            // Enums from a name or a number, numbers and text to the member's type: the same rules as the model setters.
            return MemberValue.ChangeType(node, t);
        }

        static object ToList(List<object> node, Type t)
        {
            if (t.IsArray)
            {
                Array array = Array.CreateInstance(t.GetElementType(), node.Count);
                for (int i = 0; i < node.Count; i++)
                    array.SetValue(ToType(node[i], t.GetElementType()), i);
                return array;
            }
            // A non-generic list type gets object items. An interface target such as
            // IEnumerable<int> is built as a List<int>.
            Type itemType = t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
            IList list = (IList)Activator.CreateInstance(t.IsInterface ? typeof(List<>).MakeGenericType(itemType) : t);
            foreach (object item in node)
                list.Add(ToType(item, itemType));
            return list;
        }

        static object ToDictionary(Dictionary<string, object> node, Type t)
        {
            // Keys are converted like values, so for Dictionary<int,string> the key "7" becomes 7.
            // A non-generic target uses object for both key and value.
            Type[] args = t.IsGenericType ? t.GetGenericArguments() : new[] { typeof(object), typeof(object) };
            IDictionary dict = (IDictionary)Activator.CreateInstance(t);
            foreach (KeyValuePair<string, object> pair in node)
                dict[ToType(pair.Key, args[0])] = ToType(pair.Value, args[1]);
            return dict;
        }

        /// <summary>
        /// Sets each key on the public field or settable property of that name; other keys are ignored.
        /// </summary>
        static object ToObject(Dictionary<string, object> node, Type t)
        {
            // For a struct this is a boxed copy; the member sets below change that box, and the
            // box is what is returned.
            object obj = Activator.CreateInstance(t);
            foreach (KeyValuePair<string, object> pair in node)
            {
                FieldInfo field = t.GetField(pair.Key, BindingFlags.Public | BindingFlags.Instance);
                // A field wins over a property of the same name. Readonly fields, get-only
                // properties and indexers are skipped. Names are matched case-sensitively.
                PropertyInfo prop = field == null ? t.GetProperty(pair.Key, BindingFlags.Public | BindingFlags.Instance) : null;
                if (field != null && !field.IsInitOnly)
                    field.SetValue(obj, ToType(pair.Value, field.FieldType));
                else if (prop != null && prop.GetSetMethod() != null && prop.GetIndexParameters().Length == 0)
                    prop.SetValue(obj, ToType(pair.Value, prop.PropertyType), null);
            }
            return obj;
        }

        static object Parse(string json)
        {
            if (json == null)
                throw new FormatException("JSON: no text");
            // After the value only whitespace may remain. For "1 2", ParseValue stops at index 1,
            // and the check then fails with "unexpected '2' at 2".
            int i = 0;
            object node = ParseValue(json, ref i);
            SkipSpace(json, ref i);
            if (i < json.Length)
                throw Error(json, i);
            return node;
        }

        static FormatException Error(string json, int i)
        {
            return new FormatException(i < json.Length ? "JSON: unexpected '" + json[i] + "' at " + i : "JSON: unexpected end");
        }

        static void SkipSpace(string json, ref int i)
        {
            while (i < json.Length && char.IsWhiteSpace(json[i])) i++;
        }

        static void Expect(string json, ref int i, char c)
        {
            SkipSpace(json, ref i);
            if (i >= json.Length || json[i] != c)
                throw Error(json, i);
            i++;
        }

        static object ParseValue(string json, ref int i)
        {
            SkipSpace(json, ref i);
            if (i >= json.Length)
                throw Error(json, i);
            char c = json[i];
            if (c == '{')
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                i++;
                SkipSpace(json, ref i);
                // The empty object is handled first so that the loop can require a key. A trailing
                // comma, as in {"a":1,}, therefore fails at the closing brace.
                if (i < json.Length && json[i] == '}') { i++; return dict; }
                while (true)
                {
                    SkipSpace(json, ref i);
                    if (i >= json.Length || json[i] != '"')
                        throw Error(json, i);
                    string key = ParseString(json, ref i);
                    Expect(json, ref i, ':');
                    // A repeated key keeps its last value.
                    dict[key] = ParseValue(json, ref i);
                    SkipSpace(json, ref i);
                    if (i < json.Length && json[i] == ',') { i++; continue; }
                    Expect(json, ref i, '}');
                    return dict;
                }
            }
            if (c == '[')
            {
                List<object> list = new List<object>();
                i++;
                SkipSpace(json, ref i);
                // As with objects, [1,] fails, because ']' cannot start a value.
                if (i < json.Length && json[i] == ']') { i++; return list; }
                while (true)
                {
                    list.Add(ParseValue(json, ref i));
                    SkipSpace(json, ref i);
                    if (i < json.Length && json[i] == ',') { i++; continue; }
                    Expect(json, ref i, ']');
                    return list;
                }
            }
            if (c == '"')
                return ParseString(json, ref i);
            // Literals are matched as prefixes. "trueX" reads true, and the caller then fails on
            // the X.
            if (string.CompareOrdinal(json, i, "true", 0, 4) == 0) { i += 4; return true; }
            if (string.CompareOrdinal(json, i, "false", 0, 5) == 0) { i += 5; return false; }
            if (string.CompareOrdinal(json, i, "null", 0, 4) == 0) { i += 4; return null; }
            if (c == '-' || char.IsDigit(c))
            {
                int start = i;
                while (i < json.Length && "+-0123456789.eE".IndexOf(json[i]) >= 0) i++;
                string text = json.Substring(start, i - start);
                long number;
                // A number without a dot or exponent that fits in a long stays a long. 3.0, 1e2
                // and 99999999999999999999 become double.
                if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out number))
                    return number;
                return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            throw Error(json, i);
        }

        static string ParseString(string json, ref int i)
        {
            StringBuilder sb = new StringBuilder();
            i++;
            while (i < json.Length && json[i] != '"')
            {
                char c = json[i++];
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                // A backslash as the last character leaves the loop, and the end check below then
                // throws.
                if (i >= json.Length)
                    break;
                char e = json[i++];
                switch (e)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        if (i + 4 > json.Length || !int.TryParse(json.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            throw Error(json, i);
                        sb.Append((char)code);
                        i += 4;
                        break;
                    // Any other escaped character stands for itself, which covers \", \\ and \/.
                    default: sb.Append(e); break;
                }
            }
            if (i >= json.Length)
                throw Error(json, i);
            i++;
            return sb.ToString();
        }
    }
}
