/*
 * Stores one value for a row and column as either a Unity object reference or text, so mixed
 * values can sit in one serializable record. SetData sorts an incoming value: Unity objects go to
 * dataObject, vectors and colors are written as JSON, and anything else as invariant-culture text.
 * GetData reads the value back as the type the caller names, either by casting the reference or by
 * parsing the text. A value that can't be read as that type gives a fixed default instead of an
 * exception, so a failed read looks the same as a stored default.
 */
using Quarelio.Json;
using UnityEngine;

namespace Quarelio.Unity
{
    [System.Serializable]
    public class AssetDataSerializable
    {
        public uint rowId;
        public string columnName;
        public string data;
        /// <summary>
        /// Holds the reference form of the value. SetData leaves it null whenever the value is
        /// stored as text, and leaves data empty whenever this is set.
        /// </summary>
        [QuarelioNonSerialized] public Object dataObject;

        public void SetData(object value)
        {
            // Both fields are cleared first, so no earlier value survives. A null value leaves the
            // record empty: data is an empty string and dataObject is null.
            data = string.Empty;
            dataObject = null;
            if (value != null)
            {
                // Object here is UnityEngine.Object, so sprites, textures, game objects and other
                // Unity assets pass this test and are stored by reference.
                var obj = value as Object;
                if (obj != null)
                {
                    dataObject = obj;
                }
                else
                {
                    var spr = value as Sprite;
                    if (spr != null)
                    {
                        dataObject = spr;
                    }
                    else
                    {
                        var texture = value as Texture;
                        if (texture != null)
                        {
                            dataObject = texture;
                        }
                        else
                        {
                            var go = value as GameObject;
                            if (go != null)
                            {
                                dataObject = go;
                            }
                            else
                            {
                                // Structs such as Vector3 arrive boxed, so they are tested with is
                                // and unboxed. They are then written as JSON, which GetData parses
                                // back with the matching type.
                                if (value is Vector3)
                                {
                                    var vector3 = (Vector3) value;
                                    data = vector3.ToJson();
                                }
                                else if (value is Vector2)
                                {
                                    var vector2 = (Vector2) value;
                                    data = vector2.ToJson();
                                }
                                else if (value is Color)
                                {
                                    var color = (Color) value;
                                    data = color.ToJson();
                                }
                                else
                                {
                                    // Any other value is kept as its invariant-culture text, e.g.
                                    // 42 becomes "42", 1.5 "1.5" and true "True", which the
                                    // Convert calls in GetData read back on any device.
                                    data = System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value boxed, and the caller must unbox it to exactly the named type. For
        /// example, Int16 yields a boxed short, so casting the result straight to int throws. The
        /// numeric fallbacks are cast, as in (byte)0, so the boxed type is the same whether parsing
        /// works or not.
        /// </summary>
        public object GetData(AssetDataType type)
        {
            switch (type)
            {
                case AssetDataType.Object:

                    // Returns the reference as stored, which is null when the value was kept as
                    // text.
                    return dataObject;
                case AssetDataType.Sprite:

                    Sprite sprite = null;
                    // A reference of another Unity type makes the cast throw, and the catch leaves
                    // the result null. A null reference casts to null without throwing.
                    try
                    {
                        sprite = (Sprite) dataObject;
                    }
                    catch
                    {
                    }

                    return sprite;
                case AssetDataType.Texture:

                    Texture texture = null;
                    try
                    {
                        texture = (Texture) dataObject;
                    }
                    catch
                    {
                    }

                    return texture;
                case AssetDataType.Prefab:

                    GameObject prefab = null;
                    try
                    {
                        prefab = (GameObject) dataObject;
                    }
                    catch
                    {
                    }

                    return prefab;
                case AssetDataType.Vector3:

                    try
                    {
                        // Parses the JSON that SetData writes for a Vector3. If the parse throws,
                        // the zero vector is returned.
                        return data.JsonToObject<Vector3>();
                    }
                    catch
                    {
                        return Vector3.zero;
                    }

                case AssetDataType.Vector2:

                    try
                    {
                        return data.JsonToObject<Vector2>();
                    }
                    catch
                    {
                        return Vector2.zero;
                    }

                case AssetDataType.Color:
                    try
                    {
                        return data.JsonToObject<Color>();
                    }
                    catch
                    {
                        // Unlike the vectors, a failed color read falls back to white rather than
                        // all zeros.
                        return Color.white;
                    }
                case AssetDataType.Boolean:

                    try
                    {
                        // Convert.ToBoolean accepts only the words true or false, in any letter
                        // case. Any other text throws, so the result is false.
                        return System.Convert.ToBoolean(data);
                    }
                    catch
                    {
                        return false;
                    }

                case AssetDataType.Byte:

                    try
                    {
                        // Out-of-range text also fails. For example, "300" overflows a byte and
                        // "1.5" is not an integer, so both give 0.
                        return System.Convert.ToByte(data);
                    }
                    catch
                    {
                        return (byte)0;
                    }

                case AssetDataType.Decimal:

                    try
                    {
                        // Decimal, Float and Double parse with the invariant culture, matching the
                        // text SetData writes. So "1.5" reads as 1.5 whatever the device's
                        // language.
                        return System.Convert.ToDecimal(data, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return 0M;
                    }

                case AssetDataType.Float:

                    try
                    {
                        return System.Convert.ToSingle(data, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return 0.0f;
                    }

                case AssetDataType.Double:

                    try
                    {
                        return System.Convert.ToDouble(data, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return 0.0;
                    }

                case AssetDataType.Int16:

                    try
                    {
                        return System.Convert.ToInt16(data);
                    }
                    catch
                    {
                        return (System.Int16)0;
                    }

                case AssetDataType.Int32:

                    try
                    {
                        return System.Convert.ToInt32(data);
                    }
                    catch
                    {
                        return 0;
                    }

                case AssetDataType.Int64:

                    try
                    {
                        return System.Convert.ToInt64(data);
                    }
                    catch
                    {
                        return 0L;
                    }

                case AssetDataType.UInt16:

                    try
                    {
                        return System.Convert.ToUInt16(data);
                    }
                    catch
                    {
                        return (System.UInt16)0;
                    }

                case AssetDataType.UInt32:

                    try
                    {
                        return System.Convert.ToUInt32(data);
                    }
                    catch
                    {
                        return 0U;
                    }

                case AssetDataType.UInt64:

                    try
                    {
                        return System.Convert.ToUInt64(data);
                    }
                    catch
                    {
                        return 0UL;
                    }

                default:
                    // Any other type returns the stored text unchanged. After SetData has stored a
                    // reference or null, that text is an empty string.
                    return data;
            }
        }
    }
}
