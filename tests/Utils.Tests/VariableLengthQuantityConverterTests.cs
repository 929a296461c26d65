using System.IO;
using System.Numerics;
using Utils.Data;
using Utils.Types;
using Xunit;

namespace Utils.Tests
{
    public class VariableLengthQuantityConverterTests
    {
        [Fact]
        public void ConvertBytesArray_ReadsSevenBitGroupsInEitherOrderAndStopsAtClearHighBit()
        {
            int size;
            var bytes = new byte[] { 0x82, 0x01, 0x7F };

            Assert.Equal(new BigInteger(130), VariableLengthQuantityConverter.ConvertBytesArray(bytes, Endianity.LittleEndian, out size));
            Assert.Equal(2, size);
            Assert.Equal(new BigInteger(257), VariableLengthQuantityConverter.ConvertBytesArray(bytes, Endianity.BigEndian, out size));
            Assert.Equal(2, size);
        }

        [Fact]
        public void ConvertStream_StopsAtMaxLengthOrStreamEnd()
        {
            int size;
            var stream = new MemoryStream(new byte[] { 0x81, 0x81, 0x81, 0x01 });
            Assert.Equal(new BigInteger(0x81), VariableLengthQuantityConverter.ConvertStream(stream, 2, Endianity.LittleEndian, out size));
            Assert.Equal(2, size);
            Assert.Equal(2, stream.Position);

            Assert.Equal(BigInteger.Zero, VariableLengthQuantityConverter.ConvertStream(new MemoryStream(), 4, Endianity.BigEndian, out size));
            Assert.Equal(0, size);
        }
    }
}
