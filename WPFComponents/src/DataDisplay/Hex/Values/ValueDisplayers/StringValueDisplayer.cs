using System.Linq;
using System.Text;
using Zalvetor.LegacyPlugins.Values;

namespace WPFComponents.DataDisplay.Hex.Values.ValueDisplayers
{
    /// <summary>
    /// The selected bytes as text: ASCII (unprintable bytes as dots), UTF-8 and UTF-16 in both byte
    /// orders. Without a selection the text runs to the first zero byte or zero character.
    /// </summary>
    internal class StringValueDisplayer : ValueDisplayerPlugin
    {
        [ValueProperty(Path = "ValuePropertyPathStrings", Name = "ValuePropertyNameASCII")]
        public string Ascii
        {
            get
            {
                int length = ValueBytes.TextLength(Buffer, SelectionLength, 1);
                return new string((Buffer ?? new byte[0]).Take(length).Select(b => b >= 0x20 && b < 0x7F ? (char)b : '.').ToArray());
            }
        }

        [ValueProperty(Path = "ValuePropertyPathStrings", Name = "ValuePropertyNameUTF8")]
        public string Utf8
        {
            get { return Encoding.UTF8.GetString(Buffer ?? new byte[0], 0, ValueBytes.TextLength(Buffer, SelectionLength, 1)); }
        }

        [ValueProperty(Path = "ValuePropertyPathStringsUnicode", Name = "ValuePropertyNameLittleEndian")]
        public string UnicodeLittleEndian
        {
            get { return Encoding.Unicode.GetString(Buffer ?? new byte[0], 0, ValueBytes.TextLength(Buffer, SelectionLength, 2)); }
        }

        [ValueProperty(Path = "ValuePropertyPathStringsUnicode", Name = "ValuePropertyNameBigEndian")]
        public string UnicodeBigEndian
        {
            get { return Encoding.BigEndianUnicode.GetString(Buffer ?? new byte[0], 0, ValueBytes.TextLength(Buffer, SelectionLength, 2)); }
        }
    }
}
