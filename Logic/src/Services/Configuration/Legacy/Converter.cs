/*
 * Converts between text and the four supported parameter value types: bool, int, long and string.
 * Readers parse through ParseAndValidate or GetFromNode, and writers produce text with
 * WriteToElement. Empty text stands for null in both directions.
 */
using System;
using System.Xml.Linq;
using System.Globalization;


namespace Logic.Services.Configuration.Legacy
{
    public static class Converter
    {
        public static object ParseAndValidate(Type type, string value)
        {
            // Null or empty input returns null for every type, before the type is checked. Any
            // type other than the four throws ArgumentException.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            if (type == typeof(Boolean))
            {
                return ParseAndValidateBool(value);
            }
            if (type == typeof(Int32))
            {
                return ParseAndValidateInt(value);
            }
            if (type == typeof(long))
            {
                return ParseAndValidateLong(value);
            }
            if (type == typeof(string))
            {
                return value;
            }


            throw new ArgumentException(string.Format("Don't know how to parse {0}", type.Name));
        }

        public static T ParseAndValidate<T>(string value)
        {
            // With empty input and a non-nullable value type T, unboxing the null result throws
            // NullReferenceException.
            return (T)ParseAndValidate(typeof(T), value);
        }

        private static object ParseAndValidateLong(string value)
        {
            CultureInfo currentCulture = CultureInfo.CurrentCulture;
            long result;
            // Decimal is tried first, so "10" is ten. The Float style also accepts exponents, so
            // "1e3" gives 1000.
            if (long.TryParse(value, NumberStyles.Float, currentCulture, out result))
            {
                return result;
            }

            // The fallback removes every "0x" and parses the rest as hex: "0x1F" becomes "1F",
            // giving 31.
            if (long.TryParse(value.Replace("0x", ""), NumberStyles.HexNumber, currentCulture, out result))
            {
                return result;
            }

            throw new ArgumentException(string.Format("can't parse '{0}' as long", value));
        }

        private static object ParseAndValidateInt(string value)
        {
            CultureInfo currentCulture = CultureInfo.CurrentCulture;
            Int32 result;
            if (int.TryParse(value, NumberStyles.Integer, currentCulture, out result))
            {
                return result;
            }

            // Hex parsing fills all 32 bits, so "0xFFFFFFFF" gives -1.
            if (int.TryParse(value.Replace("0x", ""), NumberStyles.HexNumber, currentCulture, out result))
            {
                return result;
            }
            throw new ArgumentException(string.Format("can't parse '{0}' as int", value));
        }

        private static object ParseAndValidateBool(string value)
        {
            // Accepts "true" or "false" in any case; other text throws FormatException.
            return bool.Parse(value);
        }

        public static object GetFromNode(Type type, XNode node)
        {
            // A text node gives its unescaped value, and any other node kind gives its markup from
            // ToString.
            return ParseAndValidate(type, node == null ? null : (node is XText ? ((XText)node).Value : node.ToString()));
        }

        internal static object WriteToElement(object value)
        {
            if (value ==null)
            {
                return "";
            }
            return value.ToString();
        }
    }
}
