using System.Collections.Generic;
using System.IO;
using System.Text;
using Utils.Streams;

namespace Utils.Data
{
    /// <summary>
    /// Text read from and written to raw bytes in the encodings of TextEncoding.
    /// </summary>
    /// <remarks>
    /// 7-bit text packs each character's 7 code bits one after another into the bytes. In the
    /// normal order (little-endian, as in SMS PDUs) bits fill each byte from its lowest bit and a
    /// character's lowest bit comes first; reversed (big-endian) bytes fill from the highest bit
    /// and a character's highest bit comes first. Characters map to 7-bit codes as in ASCII.
    /// </remarks>
    public static class TextOperations
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private static readonly Encoding Utf8 = new UTF8Encoding(false);
        private static Encoding _oem;

        /// <summary>
        /// Decodes length bytes at offset. Endianity matters only for Unicode (UTF-16) and 7-bit
        /// text; 7-bit text drops the padding left at its end.
        /// </summary>
        public static string ReadString(byte[] buffer, int offset, int length, TextEncoding encoding, Endianity endianity = Endianity.LittleEndian)
        {
            if (encoding == TextEncoding.SevenBit)
                return Read7Bit(buffer, offset * 8, length * 8 / 7 * 7, endianity == Endianity.BigEndian).TrimEnd('\0');

            return GetEncoding(encoding, endianity).GetString(buffer, offset, length);
        }

        public static byte[] GetStringBytes(string text, TextEncoding encoding, Endianity endianity = Endianity.LittleEndian)
        {
            if (encoding == TextEncoding.SevenBit)
            {
                byte startMask, endMask;
                return Encode7Bit(text, endianity == Endianity.BigEndian, 0, out startMask, out endMask);
            }

            return GetEncoding(encoding, endianity).GetBytes(text);
        }

        /// <summary>
        /// Reads characters from offset up to a NUL character or maxLength characters, whichever
        /// comes first. Running off the end of the buffer before either throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string ReadNullTerminatedString(byte[] buffer, int offset, TextEncoding encoding, int maxLength)
        {
            return ReadNullTerminatedString(buffer, offset, encoding, Endianity.LittleEndian, maxLength);
        }

        /// <summary>
        /// Reads characters from the stream's position up to a NUL character, maxLength
        /// characters or the end of the stream. The stream is left after the terminator.
        /// </summary>
        public static string ReadNullTerminatedString(Stream stream, TextEncoding encoding, Endianity endianity, int maxLength)
        {
            var bytes = new List<byte>();
            int unit = CharacterSize(encoding);
            for (int count = 0; count < maxLength; count++)
            {
                var character = stream.ReadBytes(unit);
                if (character.Length < unit || IsNul(character, 0, unit))
                    break;
                bytes.AddRange(character);
            }
            return DecodeUnits(bytes.ToArray(), encoding, endianity);
        }

        /// <summary>
        /// Replaces NUL bytes with spaces so the bytes read as one line of single-byte text.
        /// </summary>
        public static void CleanAsciiNullValues(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0)
                    bytes[i] = (byte)' ';
            }
        }

        /// <summary>
        /// Replaces NUL characters of UTF-16 text (zero byte pairs at even positions) with a
        /// space, so the text reads without NULs in either byte order.
        /// </summary>
        public static void CleanUnicodeNullValues(byte[] bytes)
        {
            for (int i = 0; i + 1 < bytes.Length; i += 2)
            {
                if (bytes[i] == 0 && bytes[i + 1] == 0)
                    bytes[i] = (byte)' ';
            }
        }

        /// <summary>
        /// True for the printable ASCII characters, space to '~'.
        /// </summary>
        public static bool IsASCIILetterOrDigitOrSymbol(char c)
        {
            return c >= ' ' && c <= '~';
        }

        /// <summary>
        /// Control characters other than tab, carriage return and line feed become spaces.
        /// </summary>
        public static string ReplaceUnprintableCharacters(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
                sb.Append(char.IsControl(c) && c != '\t' && c != '\r' && c != '\n' ? ' ' : c);
            return sb.ToString();
        }

        /// <summary>
        /// Every character of text that is in chars becomes replacement.
        /// </summary>
        public static string Replace(string text, ICollection<char> chars, char replacement)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            var sb = new StringBuilder(text.Length);
            foreach (char c in text)
                sb.Append(chars.Contains(c) ? replacement : c);
            return sb.ToString();
        }

        /// <summary>
        /// Packs text at 7 bits per character, starting bitOffset (0 to 7) bits into the first
        /// byte. The masks select the bits of the first and of the last byte that belong to the
        /// text; the other bits of those bytes are zero.
        /// </summary>
        public static byte[] Encode7Bit(string text, bool reversed, int bitOffset, out byte startMask, out byte endMask)
        {
            int totalBits = bitOffset + text.Length * 7;
            var bytes = new byte[(totalBits + 7) / 8];
            for (int i = 0; i < text.Length; i++)
            {
                int code = text[i] & 0x7F;
                for (int j = 0; j < 7; j++)
                {
                    if ((code & (1 << j)) != 0)
                        SetBit(bytes, bitOffset + i * 7 + (reversed ? 6 - j : j), reversed);
                }
            }

            int last = bytes.Length - 1;
            startMask = BitMask(bitOffset, System.Math.Min(8, totalBits), reversed);
            endMask = BitMask(System.Math.Max(0, bitOffset - last * 8), totalBits - last * 8, reversed);
            return bytes;
        }

        /// <summary>
        /// Unpacks bitCount / 7 characters starting at bit bitOffset of the buffer (bit 0 being
        /// the first bit of byte 0 in the chosen order).
        /// </summary>
        public static string Read7Bit(byte[] buffer, int bitOffset, int bitCount, bool reversed)
        {
            var sb = new StringBuilder(bitCount / 7);
            for (int i = 0; i < bitCount / 7; i++)
            {
                int code = 0;
                for (int j = 0; j < 7; j++)
                {
                    if (GetBit(buffer, bitOffset + i * 7 + (reversed ? 6 - j : j), reversed))
                        code |= 1 << j;
                }
                sb.Append((char)code);
            }
            return sb.ToString();
        }

        private static string ReadNullTerminatedString(byte[] buffer, int offset, TextEncoding encoding, Endianity endianity, int maxLength)
        {
            int unit = CharacterSize(encoding);
            int end = offset;
            for (int count = 0; count < maxLength; count++)
            {
                // Indexing throws when the buffer ends before a terminator.
                if (IsNul(buffer, end, unit))
                    break;
                end += unit;
            }

            var bytes = new byte[end - offset];
            System.Array.Copy(buffer, offset, bytes, 0, bytes.Length);
            return DecodeUnits(bytes, encoding, endianity);
        }

        private static string DecodeUnits(byte[] bytes, TextEncoding encoding, Endianity endianity)
        {
            // 7-bit text has no byte-wise terminator; its bytes are taken as ASCII here.
            return GetEncoding(encoding == TextEncoding.SevenBit ? TextEncoding.ASCII : encoding, endianity).GetString(bytes);
        }

        private static int CharacterSize(TextEncoding encoding)
        {
            return encoding == TextEncoding.Unicode ? 2 : 1;
        }

        private static bool IsNul(byte[] buffer, int offset, int unit)
        {
            for (int i = 0; i < unit; i++)
            {
                if (buffer[offset + i] != 0)
                    return false;
            }
            return true;
        }

        private static Encoding GetEncoding(TextEncoding encoding, Endianity endianity)
        {
            switch (encoding)
            {
                case TextEncoding.ASCII:
                    return Encoding.ASCII;
                case TextEncoding.UTF8:
                    return Utf8;
                case TextEncoding.Unicode:
                    return endianity == Endianity.BigEndian ? Encoding.BigEndianUnicode : Encoding.Unicode;
                case TextEncoding.OEM:
                    return _oem ?? (_oem = Encoding.GetEncoding(437));
                default:
                    return Latin1;
            }
        }

        private static bool GetBit(byte[] buffer, int bit, bool reversed)
        {
            int shift = reversed ? 7 - (bit & 7) : bit & 7;
            return (buffer[bit >> 3] & (1 << shift)) != 0;
        }

        private static void SetBit(byte[] buffer, int bit, bool reversed)
        {
            int shift = reversed ? 7 - (bit & 7) : bit & 7;
            buffer[bit >> 3] |= (byte)(1 << shift);
        }

        /// <summary>
        /// Mask of the bit positions from (inclusive) to to (exclusive) of one byte, positions
        /// counted in the packing order.
        /// </summary>
        private static byte BitMask(int from, int to, bool reversed)
        {
            int mask = 0;
            for (int position = from; position < to; position++)
                mask |= 1 << (reversed ? 7 - position : position);
            return (byte)mask;
        }
    }
}
