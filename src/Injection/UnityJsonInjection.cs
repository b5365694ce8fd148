/*
 * Lets the JSON layer handle Unity value types. TryGetPropType maps a System.Type to a
 * JsonInfoType tag. TryGetValue and ConvertData build the value from a parsed JSON object, a
 * string-keyed dictionary, by calling the matching VectorFactory or UnityClassesFactoryMain
 * creator. All three methods cover the same fourteen types, so a new type needs a branch in each
 * before it can be recognized, built generically and built from a tag.
 */
using Quarelio.Common.Injection;
using Quarelio.Json;
using System.Collections.Generic;
using UnityEngine;
using VectorFactory = Quarelio.Json.VectorFactory;

namespace Quarelio.Unity.Injection
{
    public class UnityJsonInjection : IQuarelioJsonInjection
    {
        public bool TryGetPropType(System.Type t, out JsonInfoType dType)
        {
            // Unknown also serves as the not-found marker: the return value only reports whether
            // some branch replaced it.
            dType = JsonInfoType.Unknown;

            // Types are compared exactly, so a nullable form such as Vector2? does not match and
            // yields false.
            if (t == typeof(Vector2)) dType = JsonInfoType.Vector2;
            else if (t == typeof(Vector2Int)) dType = JsonInfoType.Vector2Int;
            else if (t == typeof(Vector3)) dType = JsonInfoType.Vector3;
            else if (t == typeof(Vector3Int)) dType = JsonInfoType.Vector3Int;
            else if (t == typeof(Vector4)) dType = JsonInfoType.Vector4;
            else if (t == typeof(Color)) dType = JsonInfoType.Color;
            else if (t == typeof(Color32)) dType = JsonInfoType.Color32;
            else if (t == typeof(Rect)) dType = JsonInfoType.Rect;
            else if (t == typeof(RectInt)) dType = JsonInfoType.RectInt;
            else if (t == typeof(Bounds)) dType = JsonInfoType.Bounds;
            else if (t == typeof(BoundsInt)) dType = JsonInfoType.BoundsInt;
            else if (t == typeof(Quaternion)) dType = JsonInfoType.Quaternion;
            else if (t == typeof(Ray)) dType = JsonInfoType.Ray;
            else if (t == typeof(Ray2D)) dType = JsonInfoType.Ray2D;

            return dType != JsonInfoType.Unknown;
        }

        /// <summary>
        /// T is tested at runtime against each supported type. On a match, the created struct is
        /// boxed to object and unboxed to T, which works because T is exactly that struct type.
        /// </summary>
        public bool TryGetValue<T>(Dictionary<string, object> nodeObject, out T value)
        {
            var type = typeof(T);
            // When false is returned, value stays default(T); for example, an int target comes
            // back as 0.
            value = default;
            if (type == typeof(Vector2))
            { value = (T)(object)VectorFactory.CreateVector2(nodeObject); return true; }
            else if (type == typeof(Vector2Int))
            { value = (T)(object)VectorFactory.CreateVector2Int(nodeObject); return true; }
            else if (type == typeof(Vector3))
            { value = (T)(object)VectorFactory.CreateVector3(nodeObject); return true; }
            else if (type == typeof(Vector3Int))
            { value = (T)(object)VectorFactory.CreateVector3Int(nodeObject); return true; }
            else if (type == typeof(Vector4))
            { value = (T)(object)VectorFactory.CreateVector4(nodeObject); return true; }
            else if (type == typeof(Color))
            { value = (T)(object)UnityClassesFactoryMain.CreateColor(nodeObject); return true; }
            else if (type == typeof(Color32))
            { value = (T)(object)UnityClassesFactoryMain.CreateColor32(nodeObject); return true; }
            else if (type == typeof(Rect))
            { value = (T)(object)UnityClassesFactoryMain.CreateRect(nodeObject); return true; }
            else if (type == typeof(RectInt))
            { value = (T)(object)UnityClassesFactoryMain.CreateRectInt(nodeObject); return true; }
            else if (type == typeof(Bounds))
            { value = (T)(object)UnityClassesFactoryMain.CreateBounds(nodeObject); return true; }
            else if (type == typeof(BoundsInt))
            { value = (T)(object)UnityClassesFactoryMain.CreateBoundsInt(nodeObject); return true; }
            else if (type == typeof(Ray))
            { value = (T)(object)UnityClassesFactoryMain.CreateRay(nodeObject); return true; }
            else if (type == typeof(Ray2D))
            { value = (T)(object)UnityClassesFactoryMain.CreateRay2D(nodeObject); return true; }
            else if (type == typeof(Quaternion))
            { value = (T)(object)UnityClassesFactoryMain.CreateQuaternion(nodeObject); return true; }
            // Reached only when T is none of the fourteen supported types.
            return false;
        }
        /// <summary>
        /// Tag-based counterpart of TryGetValue, for callers that already hold the JsonInfoType
        /// found by TryGetPropType. The result comes back boxed as object.
        /// </summary>
        public object ConvertData(Dictionary<string, object> nodeObject, JsonInfoType type)
        {
            // Stays null for Unknown or any tag without a case below, and that null is returned as
            // it is.
            object obj = null;

            switch (type)
            {
                case JsonInfoType.Vector2:
                    obj = VectorFactory.CreateVector2(nodeObject);
                    break;

                case JsonInfoType.Vector2Int:
                    obj = VectorFactory.CreateVector2Int(nodeObject);
                    break;
                case JsonInfoType.Vector3:
                    obj = VectorFactory.CreateVector3(nodeObject);
                    break;

                case JsonInfoType.Vector3Int:
                    obj = VectorFactory.CreateVector3Int(nodeObject);
                    break;
                case JsonInfoType.Vector4:
                    obj = VectorFactory.CreateVector4(nodeObject);
                    break;

                case JsonInfoType.Color:
                    obj = UnityClassesFactoryMain.CreateColor(nodeObject);
                    break;

                case JsonInfoType.Color32:
                    obj = UnityClassesFactoryMain.CreateColor32(nodeObject);
                    break;

                case JsonInfoType.Rect:
                    obj = UnityClassesFactoryMain.CreateRect(nodeObject);
                    break;

                case JsonInfoType.RectInt:
                    obj = UnityClassesFactoryMain.CreateRectInt(nodeObject);
                    break;

                case JsonInfoType.Bounds:
                    obj = UnityClassesFactoryMain.CreateBounds(nodeObject);
                    break;

                case JsonInfoType.BoundsInt:
                    obj = UnityClassesFactoryMain.CreateBoundsInt(nodeObject);
                    break;

                case JsonInfoType.Ray:
                    obj = UnityClassesFactoryMain.CreateRay(nodeObject);
                    break;

                case JsonInfoType.Ray2D:
                    obj = UnityClassesFactoryMain.CreateRay2D(nodeObject);
                    break;


                case JsonInfoType.Quaternion:
                    obj = UnityClassesFactoryMain.CreateQuaternion(nodeObject);

                    break;
            }
            return obj;
        }
    }
}
