using System;
using Zalvetor.LegacyPlugins.Values;

namespace WPFComponents.DataDisplay.Hex.Values.ValueDisplayers
{
    /// <summary>
    /// The first selected byte as a signed and an unsigned number and as bits.
    /// </summary>
    internal class _8BitValueDisplayer : ValueDisplayerPlugin
    {
        [ValueProperty(Path = "ValuePropertyPath8Bit", Name = "ValuePropertyNameSigned")]
        public string Signed
        {
            get { return HasByte ? ((sbyte)Buffer[0]).ToString() : null; }
        }

        [ValueProperty(Path = "ValuePropertyPath8Bit", Name = "ValuePropertyNameUnsigned")]
        public string Unsigned
        {
            get { return HasByte ? Buffer[0].ToString() : null; }
        }

        [ValueProperty(Path = "ValuePropertyPath8Bit", Name = "ValuePropertyNameBits")]
        public string Bits
        {
            get { return HasByte ? Convert.ToString(Buffer[0], 2).PadLeft(8, '0') : null; }
        }

        private bool HasByte
        {
            get { return Buffer != null && Buffer.Length > 0; }
        }
    }
}
