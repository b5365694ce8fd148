/*
 * Converts Unity colors to and from six-digit RGB hex strings and wraps text in a rich-text color
 * tag. Alpha is dropped when writing hex and comes back as 1 when parsing.
 */
using System;
using UnityEngine;

namespace Quarelio.Unity.Utils
{
    public static class ColorUtil
    {
        /// <summary>
        /// Convert color from Unity to hex code
        /// </summary>
        /// <param name="color">Color.</param>
        public static string ColorToHex(Color color)
        {
            // Each channel is scaled by 255 and truncated, so r = 0.5 gives 127, written "7F".
            // Values above 1 aren't clamped: 1.5 gives 382, written "17E".
            return string.Format("#{0}{1}{2}", ((int)(color.r * 255)).ToString("X2"),
                                        ((int)(color.g * 255)).ToString("X2"),
                                        ((int)(color.b * 255)).ToString("X2"));
        }

        /// <summary>
        /// Convert from hex code to color
        /// </summary>
        /// <returns>The to color.</returns>
        /// <param name="hex">Hex.</param>
        public static Color HexToColor(string hex)
        {
            // An optional leading '#' is stripped, and what remains must be exactly six
            // characters, so "#FFF" throws.
            if (hex.StartsWith("#"))
                hex = hex.Substring(1);
            if (hex.Length != 6)
                throw new Exception("Color not valid");
            // Each pair is parsed as hex and divided by 255, so "FF8000" gives (1, about 0.502,
            // 0). A non-hex digit makes int.Parse throw.
            return new Color((int.Parse(hex.Substring(0, 2),
                                System.Globalization.NumberStyles.HexNumber)) / 255.0f,
                             (int.Parse(hex.Substring(2, 2),
                                System.Globalization.NumberStyles.HexNumber)) / 255.0f,
                             (int.Parse(hex.Substring(4, 2),
                                System.Globalization.NumberStyles.HexNumber)) / 255.0f);
        }

        public static string GetTextColor(Color color, string titleColor)
        {
            return "<color=" + ColorUtil.ColorToHex(color) + ">" + titleColor + "</color>";
        }
    }
}
