using System;
using System.Globalization;
using System.Text;
using WPFComponents.DecodingTool.Logic.Decoding.Descriptors;

namespace WPFComponents.DecodingTool.Logic.Decoding.Expressions
{
    /// <summary>
    /// Reads an integer as a Unix time: seconds since 1970-01-01 UTC, written in Format.
    /// </summary>
    public class UnixTimeFunction : DecodingFunction
    {
        public UnixTimeFunction(IExpressionDescriptor descriptor) : base(descriptor)
        {
            Format = "yyyy-MM-dd HH:mm:ss";
        }

        public string Format { get; set; }

        public override string Evaluate(params string[] parameters)
        {
            var seconds = long.Parse(parameters[0], CultureInfo.InvariantCulture);
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToString(Format, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Reads bytes, given as hex digits (the way the data sources give a BLOB), as text in the
    /// encoding named by EncodingName.
    /// </summary>
    public class TextFunction : DecodingFunction
    {
        public TextFunction(IExpressionDescriptor descriptor) : base(descriptor)
        {
            EncodingName = "utf-8";
        }

        public string EncodingName { get; set; }

        public override string Evaluate(params string[] parameters)
        {
            var hex = parameters[0];
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
            return Encoding.GetEncoding(EncodingName).GetString(bytes);
        }
    }
}
