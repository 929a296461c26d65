using System;
using System.Linq;
using System.Text;
using Zalvetor.LegacyPlugins.Values;

namespace WPFComponents.DataDisplay.Hex.Values.ValueDisplayers
{
    /// <summary>
    /// The selected bytes as bits (at most eight bytes), and the selected text decoded from
    /// Base64, shown as text and as hex. Text that is not Base64 shows nothing.
    /// </summary>
    internal class BinaryValueDisplayer : ValueDisplayerPlugin
    {
        private const int MaxBitsBytes = 8;

        [ValueProperty(Path = "ValuePropertyPathBinary", Name = "ValuePropertyNameBits")]
        public string Bits
        {
            get
            {
                if (Buffer == null || Buffer.Length == 0)
                    return null;

                int count = Math.Min(Math.Max(SelectionLength, 1), Math.Min(MaxBitsBytes, Buffer.Length));
                return string.Join(" ", Buffer.Take(count).Select(b => Convert.ToString(b, 2).PadLeft(8, '0')));
            }
        }

        [ValueProperty(Path = "ValuePropertyPathBinaryBase64", Name = "ValuePropertyNameBase64Text")]
        public string Base64Text
        {
            get
            {
                var decoded = DecodeBase64();
                return decoded == null ? null : Encoding.UTF8.GetString(decoded);
            }
        }

        [ValueProperty(Path = "ValuePropertyPathBinaryBase64", Name = "ValuePropertyNameBase64Hex")]
        public string Base64Hex
        {
            get
            {
                var decoded = DecodeBase64();
                return decoded == null ? null : BitConverter.ToString(decoded).Replace("-", " ");
            }
        }

        private byte[] DecodeBase64()
        {
            int length = ValueBytes.TextLength(Buffer, SelectionLength, 1);
            if (length == 0)
                return null;

            try
            {
                return Convert.FromBase64String(Encoding.ASCII.GetString(Buffer, 0, length));
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
