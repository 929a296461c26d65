using System;
using Utils.Data;
using Zalvetor.LegacyPlugins.Values;

namespace WPFComponents.DataDisplay.Hex.Values.ValueDisplayers
{
    /// <summary>
    /// The first two selected bytes as signed and unsigned numbers, in both byte orders.
    /// </summary>
    internal class _16BitValueDisplayer : ValueDisplayerPlugin
    {
        [ValueProperty(Path = "ValuePropertyPath16BitLittleEndian", Name = "ValuePropertyNameSigned")]
        public string LittleEndianSigned
        {
            get { return Read(Endianity.LittleEndian, b => BitConverter.ToInt16(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath16BitLittleEndian", Name = "ValuePropertyNameUnsigned")]
        public string LittleEndianUnsigned
        {
            get { return Read(Endianity.LittleEndian, b => BitConverter.ToUInt16(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath16BitBigEndian", Name = "ValuePropertyNameSigned")]
        public string BigEndianSigned
        {
            get { return Read(Endianity.BigEndian, b => BitConverter.ToInt16(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath16BitBigEndian", Name = "ValuePropertyNameUnsigned")]
        public string BigEndianUnsigned
        {
            get { return Read(Endianity.BigEndian, b => BitConverter.ToUInt16(b, 0).ToString()); }
        }

        private string Read(Endianity endianity, Func<byte[], string> convert)
        {
            var bytes = ValueBytes.Take(Buffer, 2, endianity);
            return bytes == null ? null : convert(bytes);
        }
    }
}
