using System;
using Utils.Data;
using Zalvetor.LegacyPlugins.Values;

namespace WPFComponents.DataDisplay.Hex.Values.ValueDisplayers
{
    /// <summary>
    /// The first four selected bytes as signed and unsigned numbers and as a float, in both byte
    /// orders.
    /// </summary>
    internal class _32BitValueDisplayer : ValueDisplayerPlugin
    {
        [ValueProperty(Path = "ValuePropertyPath32BitLittleEndian", Name = "ValuePropertyNameSigned")]
        public string LittleEndianSigned
        {
            get { return Read(Endianity.LittleEndian, b => BitConverter.ToInt32(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath32BitLittleEndian", Name = "ValuePropertyNameUnsigned")]
        public string LittleEndianUnsigned
        {
            get { return Read(Endianity.LittleEndian, b => BitConverter.ToUInt32(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath32BitLittleEndian", Name = "ValuePropertyNameFloat")]
        public string LittleEndianFloat
        {
            get { return Read(Endianity.LittleEndian, b => BitConverter.ToSingle(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath32BitBigEndian", Name = "ValuePropertyNameSigned")]
        public string BigEndianSigned
        {
            get { return Read(Endianity.BigEndian, b => BitConverter.ToInt32(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath32BitBigEndian", Name = "ValuePropertyNameUnsigned")]
        public string BigEndianUnsigned
        {
            get { return Read(Endianity.BigEndian, b => BitConverter.ToUInt32(b, 0).ToString()); }
        }

        [ValueProperty(Path = "ValuePropertyPath32BitBigEndian", Name = "ValuePropertyNameFloat")]
        public string BigEndianFloat
        {
            get { return Read(Endianity.BigEndian, b => BitConverter.ToSingle(b, 0).ToString()); }
        }

        private string Read(Endianity endianity, Func<byte[], string> convert)
        {
            var bytes = ValueBytes.Take(Buffer, 4, endianity);
            return bytes == null ? null : convert(bytes);
        }
    }
}
