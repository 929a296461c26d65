using System;
using System.Text;

namespace Office.Vml.Parsing
{
    /// <summary>
    /// Decodes UCS-4 text, four bytes to a character; subclasses give the byte order. Bytes of
    /// an incomplete character are kept for the next call.
    /// </summary>
    internal abstract class Ucs4Decoder : Decoder
    {
        readonly byte[] _lastBytes = new byte[4];
        int _lastBytesCount;

        /// <summary>
        /// Decodes the whole four-byte groups and returns the number of chars written.
        /// </summary>
        internal abstract int GetFullChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex);

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            // A character above 0xFFFF takes two chars, so this is the most that can be needed.
            return (count + _lastBytesCount) / 4 * 2;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            int written = 0;
            if (_lastBytesCount > 0)
            {
                while (_lastBytesCount < 4 && byteCount > 0)
                {
                    _lastBytes[_lastBytesCount++] = bytes[byteIndex++];
                    byteCount--;
                }
                if (_lastBytesCount < 4)
                    return 0;
                written = GetFullChars(_lastBytes, 0, 4, chars, charIndex);
                charIndex += written;
                _lastBytesCount = 0;
            }
            int whole = byteCount & ~3;
            written += GetFullChars(bytes, byteIndex, whole, chars, charIndex);
            for (int i = whole; i < byteCount; i++)
                _lastBytes[_lastBytesCount++] = bytes[byteIndex + i];
            return written;
        }

        /// <summary>
        /// The high surrogate of a code point above 0xFFFF.
        /// </summary>
        internal char UnicodeToUTF16(uint code)
        {
            return (char)(0xD800 + ((code - 0x10000) >> 10));
        }
    }
}
