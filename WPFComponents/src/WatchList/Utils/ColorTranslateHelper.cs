using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Media;

namespace WPFComponents.WatchList.Utils
{
    /// <summary>
    /// Converts between Color and "#rrggbb" or "#aarrggbb" text.
    /// </summary>
    public static class ColorTranslateHelper
    {
        private const int LENGTH_WITH_ALPHA = 8;

        private const string HEX_PATTERN = "^\\#([a-fA-F0-9]{6}|[a-fA-F0-9]{8})$";

        /// <summary>
        /// Converts a <seealso cref="System.Windows.Media.Color"/> to a hex-coded <see cref="string"/>
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string ColorToHexString(this Color color)
        {
            // Alpha is not written, so a colour read back is always opaque. Example: R=255, G=128,
            // B=0 gives "#ff8000".
            return $"#{color.R:x2}{color.G:x2}{color.B:x2}";
        }

        /// <summary>
        /// Converts a hex-coded <see cref="string"/> to a <seealso cref="System.Windows.Media.Color"/>  
        /// </summary>
        /// <param name="hexColor"></param>
        /// <returns></returns>
        public static Color HexStringToColor(this string hexColor)
        {
            if (hexColor == null)
                throw new ArgumentNullException("hexCode");

            // The pattern allows only six or eight hex digits after '#', so the substrings and
            // Byte.Parse below cannot fail.
            if (!Regex.IsMatch(hexColor, HEX_PATTERN))
                throw new ArgumentException("Format must be #000000 or #FF000000 (no extra whitespace)", "hexCode");

            // Strip hash to parse via library
            hexColor = hexColor.TrimStart('#');

            // If we lack alpha value, default to opaque
            if (hexColor.Length != LENGTH_WITH_ALPHA)
            {
                // Example: "#ff8000" becomes "FFff8000", giving A=255, R=255, G=128, B=0.
                hexColor = $"FF{hexColor}";
            }

            System.Windows.Media.Color color = new System.Windows.Media.Color
            {
                A = Byte.Parse(hexColor.Substring(0, 2), NumberStyles.HexNumber),
                R = Byte.Parse(hexColor.Substring(2, 2), NumberStyles.HexNumber),
                G = Byte.Parse(hexColor.Substring(4, 2), NumberStyles.HexNumber),
                B = Byte.Parse(hexColor.Substring(6, 2), NumberStyles.HexNumber)
            };

            return color;
        }
    }
}
