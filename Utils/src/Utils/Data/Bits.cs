using System.IO;
using Utils.Streams;

namespace Utils.Data
{
    /// <summary>
    /// Reads unsigned and signed integers of a given byte order from a buffer or from the current
    /// position of a stream. Stream reads advance the stream and throw EndOfStreamException when
    /// it ends first.
    /// </summary>
    public static class Bits
    {
        public static ushort Read16(byte[] buffer, int offset, Endianity endianity)
        {
            return (ushort)ReadUnsigned(buffer, offset, 2, endianity);
        }

        public static uint Read32(byte[] buffer, int offset, Endianity endianity)
        {
            return (uint)ReadUnsigned(buffer, offset, 4, endianity);
        }

        public static ulong Read64(byte[] buffer, int offset, Endianity endianity)
        {
            return ReadUnsigned(buffer, offset, 8, endianity);
        }

        public static uint ReadUInt32(byte[] buffer, int offset, Endianity endianity)
        {
            return Read32(buffer, offset, endianity);
        }

        public static ushort ReadUInt16(Stream stream, Endianity endianity)
        {
            return Read16(ReadExactly(stream, 2), 0, endianity);
        }

        public static uint ReadUInt32(Stream stream, Endianity endianity)
        {
            return Read32(ReadExactly(stream, 4), 0, endianity);
        }

        public static ulong ReadUInt64(Stream stream, Endianity endianity)
        {
            return Read64(ReadExactly(stream, 8), 0, endianity);
        }

        public static int ReadInt32(Stream stream, Endianity endianity)
        {
            return (int)ReadUInt32(stream, endianity);
        }

        public static long ReadInt64(Stream stream, Endianity endianity)
        {
            return (long)ReadUInt64(stream, endianity);
        }

        private static ulong ReadUnsigned(byte[] buffer, int offset, int size, Endianity endianity)
        {
            ulong value = 0;
            for (int i = 0; i < size; i++)
            {
                byte b = endianity == Endianity.BigEndian ? buffer[offset + i] : buffer[offset + size - 1 - i];
                value = (value << 8) | b;
            }
            return value;
        }

        private static byte[] ReadExactly(Stream stream, int size)
        {
            var bytes = stream.ReadBytes(size);
            if (bytes.Length < size)
                throw new EndOfStreamException();
            return bytes;
        }
    }
}
