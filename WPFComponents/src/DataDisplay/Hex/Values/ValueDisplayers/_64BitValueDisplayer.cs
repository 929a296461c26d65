using System;
using Utils.Data;
using Zalvetor.LegacyPlugins.Values;

namespace WPFComponents.DataDisplay.Hex.Values.ValueDisplayers
{
    /// <summary>
    /// The first eight selected bytes as signed and unsigned numbers and as a double, in both byte
    /// orders.
    /// </summary>
    internal class _64BitValueDisplayer : ValueDisplayerPlugin
    {
        [ValueProperty(Path = "ValuePropertyPath64BitLittleEndian", Name = "ValuePropertyNameSigned")]
        public string LittleEndianSigned
        {
            get { return Read(Endianity.LittleEndian, b => BitConverter.ToInt64(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath64BitLittleEndian", Name = "ValuePropertyNameUnsigned")]
        public string LittleEndianUnsigned
        {
            get { return Read(Endianity.LittleEndian, b => BitConverter.ToUInt64(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath64BitLittleEndian", Name = "ValuePropertyNameDouble")]
        public string LittleEndianDouble
        {
            get { return Read(Endianity.LittleEndian, b => BitConverter.ToDouble(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath64BitBigEndian", Name = "ValuePropertyNameSigned")]
        public string BigEndianSigned
        {
            get { return Read(Endianity.BigEndian, b => BitConverter.ToInt64(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath64BitBigEndian", Name = "ValuePropertyNameUnsigned")]
        public string BigEndianUnsigned
        {
            get { return Read(Endianity.BigEndian, b => BitConverter.ToUInt64(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath64BitBigEndian", Name = "ValuePropertyNameDouble")]
        public string BigEndianDouble
        {
            get { return Read(Endianity.BigEndian, b => BitConverter.ToDouble(b, 0).ToString()); }
        }

        private string Read(Endianity endianity, Func<byte[], string> convert)
        {
            var bytes = ValueBytes.Take(Buffer, 8, endianity);
            return bytes == null ? null : convert(bytes);
        }
    }
}
