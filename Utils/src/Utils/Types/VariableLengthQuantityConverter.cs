/*
 * Decodes a variable-length quantity of 7-bit groups into a BigInteger, where a set high bit means
 * another byte follows. Reading stops after a byte with a clear high bit, after maxLength bytes or
 * at the end of the stream, and size reports how many bytes were consumed, the last one included.
 */
using System.IO;
using System.Numerics;

namespace Utils.Types
{
    using Utils.Data;

    public class VariableLengthQuantityConverter
    {
        public static BigInteger ConvertStream(Stream input, int maxLength, Endianity endianity, out int size)
        {
            var result = new BigInteger(0);
            size = 0;

            int shift = 0;

            while (input.Position != input.Length && size < maxLength)
            {
                int b = input.ReadByte();
                size += 1;

                // Little-endian places each later group higher, while big-endian shifts the
                // earlier groups up; for bytes 0x82 0x01, little-endian gives 2 + 128 = 130 and
                // big-endian gives 2 * 128 + 1 = 257.
                if (endianity == Endianity.LittleEndian)
                {
                    result |= (new BigInteger(b & 0x7f) << shift);
                    shift += 7;
                }
                else
                {
                    result = result << 7;
                    result |= (b & 0x7f);
                }

                if ((b & 0x80) == 0)
                    break;
            }

            return result;
        }

        public static BigInteger ConvertBytesArray(byte[] input, Endianity endianity, out int size)
        {
            return ConvertStream(new MemoryStream(input), input.Length, endianity, out size);
        }
    }
}
