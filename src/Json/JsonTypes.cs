/*
 * Turns parsed JSON objects back into engine value types, and declares the contract and type list
 * the JSON layer uses to recognise those types. In a parsed object the keys are strings and
 * numbers arrive as long or double. IQuarelioJsonInjection maps a CLR type to a JsonInfoType.
 * VectorFactory supplies the shared number and nested-object lookups, and UnityClassesFactoryMain
 * builds the compound types on top of them with the same keys JsonUtil's writer emits. A missing
 * or null key reads as 0 and a missing nested object as an empty one, so a partial node still
 * yields a value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Quarelio.Json;
using UnityEngine;

namespace Quarelio.Common.Injection
{
    /// <summary>
    /// Lets the JSON layer read and write the engine's value types (registered as QuarelioInjection.Json).
    /// </summary>
    public interface IQuarelioJsonInjection : IInjection
    {
        /// <summary>
        /// JsonUtil.Write asks this for each value that is not null, a string, char, bool, enum,
        /// primitive, decimal or engine object. A true result sends the value to UnityMembers, with
        /// dType choosing the component names written.
        /// </summary>
        bool TryGetPropType(Type t, out JsonInfoType dType);
        bool TryGetValue<T>(Dictionary<string, object> nodeObject, out T value);
        /// <summary>
        /// The JSON writer calls only TryGetPropType; these two are part of the contract for the
        /// reading side.
        /// </summary>
        object ConvertData(Dictionary<string, object> nodeObject, JsonInfoType type);
    }
}

namespace Quarelio.Json
{
    /// <summary>
    /// The engine value types the JSON injection recognises.
    /// </summary>
    public enum JsonInfoType
    {
        /// <summary>
        /// Unknown is the enum's default (0); UnityMembers maps it to no component names, so a
        /// value tagged Unknown is written as an empty object.
        /// </summary>
        Unknown,
        Vector2,
        Vector2Int,
        Vector3,
        Vector3Int,
        Vector4,
        Color,
        Color32,
        Rect,
        RectInt,
        Bounds,
        BoundsInt,
        Quaternion,
        Ray,
        Ray2D
    }

    /// <summary>
    /// Keeps a public field or property out of JsonUtil.Serialize's output.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class QuarelioNonSerializedAttribute : Attribute
    {
    }

    /// <summary>
    /// Builds vectors from a parsed JSON object; numbers come as long or double, a missing key reads as 0.
    /// </summary>
    public static class VectorFactory
    {
        internal static double Num(Dictionary<string, object> node, string key)
        {
            object value;
            return node.TryGetValue(key, out value) && value != null ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>
        /// Returns a fresh empty dictionary when the key is absent or holds a number, array or
        /// null. Callers such as CreateBounds can then chain straight into CreateVector3 and get a
        /// zero vector instead of an exception.
        /// </summary>
        internal static Dictionary<string, object> Node(Dictionary<string, object> node, string key)
        {
            object value;
            return node.TryGetValue(key, out value) && value is Dictionary<string, object> ? (Dictionary<string, object>)value : new Dictionary<string, object>();
        }

        static float F(Dictionary<string, object> node, string key)
        {
            return (float)Num(node, key);
        }

        /// <summary>
        /// Rounds instead of truncating, so 2.6 gives 3. Math.Round rounds halves to even, so 2.5
        /// gives 2 and 3.5 gives 4.
        /// </summary>
        static int I(Dictionary<string, object> node, string key)
        {
            return (int)Math.Round(Num(node, key));
        }

        /// <summary>
        /// Only x and y are read; any other keys in the node, such as z, are ignored.
        /// </summary>
        public static Vector2 CreateVector2(Dictionary<string, object> node)
        {
            return new Vector2(F(node, "x"), F(node, "y"));
        }

        public static Vector2Int CreateVector2Int(Dictionary<string, object> node)
        {
            return new Vector2Int(I(node, "x"), I(node, "y"));
        }

        public static Vector3 CreateVector3(Dictionary<string, object> node)
        {
            return new Vector3(F(node, "x"), F(node, "y"), F(node, "z"));
        }

        public static Vector3Int CreateVector3Int(Dictionary<string, object> node)
        {
            return new Vector3Int(I(node, "x"), I(node, "y"), I(node, "z"));
        }

        public static Vector4 CreateVector4(Dictionary<string, object> node)
        {
            return new Vector4(F(node, "x"), F(node, "y"), F(node, "z"), F(node, "w"));
        }
    }

    /// <summary>
    /// Builds the other engine value types from a parsed JSON object, with the keys JsonUtil writes.
    /// </summary>
    public static class UnityClassesFactoryMain
    {
        static float F(Dictionary<string, object> node, string key)
        {
            return (float)VectorFactory.Num(node, key);
        }

        static int I(Dictionary<string, object> node, string key)
        {
            return (int)Math.Round(VectorFactory.Num(node, key));
        }

        public static Color CreateColor(Dictionary<string, object> node)
        {
            return new Color(F(node, "r"), F(node, "g"), F(node, "b"), F(node, "a"));
        }

        public static Color32 CreateColor32(Dictionary<string, object> node)
        {
            // The int-to-byte casts keep only the low 8 bits in an unchecked context, so 256 reads
            // as 0 and -1 as 255. Values written from a Color32 are 0 to 255 and come back
            // unchanged.
            return new Color32((byte)I(node, "r"), (byte)I(node, "g"), (byte)I(node, "b"), (byte)I(node, "a"));
        }

        public static Rect CreateRect(Dictionary<string, object> node)
        {
            return new Rect(F(node, "x"), F(node, "y"), F(node, "width"), F(node, "height"));
        }

        public static RectInt CreateRectInt(Dictionary<string, object> node)
        {
            return new RectInt(I(node, "x"), I(node, "y"), I(node, "width"), I(node, "height"));
        }

        public static Bounds CreateBounds(Dictionary<string, object> node)
        {
            return new Bounds(VectorFactory.CreateVector3(VectorFactory.Node(node, "center")), VectorFactory.CreateVector3(VectorFactory.Node(node, "size")));
        }

        public static BoundsInt CreateBoundsInt(Dictionary<string, object> node)
        {
            // BoundsInt is built from its corner: position = center - size / 2.
            Dictionary<string, object> center = VectorFactory.Node(node, "center");
            Vector3Int size = VectorFactory.CreateVector3Int(VectorFactory.Node(node, "size"));
            // The center is read as raw doubles and not rounded before the subtraction, so a
            // half-integer center still lands on the exact corner. For example, a center.x of 1.5
            // with a size.x of 3 gives 1.5 - 1.5 = 0.
            Vector3Int position = new Vector3Int(
                (int)Math.Round(VectorFactory.Num(center, "x") - size.x / 2.0),
                (int)Math.Round(VectorFactory.Num(center, "y") - size.y / 2.0),
                (int)Math.Round(VectorFactory.Num(center, "z") - size.z / 2.0));
            return new BoundsInt(position, size);
        }

        public static Ray CreateRay(Dictionary<string, object> node)
        {
            return new Ray(VectorFactory.CreateVector3(VectorFactory.Node(node, "origin")), VectorFactory.CreateVector3(VectorFactory.Node(node, "direction")));
        }

        public static Ray2D CreateRay2D(Dictionary<string, object> node)
        {
            return new Ray2D(VectorFactory.CreateVector2(VectorFactory.Node(node, "origin")), VectorFactory.CreateVector2(VectorFactory.Node(node, "direction")));
        }

        /// <summary>
        /// Components are taken as written, with no normalisation. A node with none of the keys
        /// gives (0,0,0,0), not the identity rotation.
        /// </summary>
        public static Quaternion CreateQuaternion(Dictionary<string, object> node)
        {
            return new Quaternion(F(node, "x"), F(node, "y"), F(node, "z"), F(node, "w"));
        }
    }
}
