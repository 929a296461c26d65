using System;
using System.Collections.Generic;

namespace Utils.Algorithms
{
    /// <summary>
    /// Byte-exact search (Boyer-Moore-Horspool). A subclass can make bytes equal by mapping both
    /// sides through Fold.
    /// </summary>
    public class BinaryStringSearch : SearchAlgorithm
    {
        private readonly byte[] _pattern;
        private readonly int[] _shift = new int[256];

        public BinaryStringSearch(byte[] pattern)
        {
            if (pattern == null || pattern.Length == 0)
                throw new ArgumentException("The pattern is empty.", "pattern");

            _pattern = new byte[pattern.Length];
            for (int i = 0; i < pattern.Length; i++)
                _pattern[i] = Fold(pattern[i]);

            for (int b = 0; b < 256; b++)
                _shift[b] = _pattern.Length;
            for (int i = 0; i < _pattern.Length - 1; i++)
            {
                // A byte equal to a pattern byte under Fold shifts like it.
                for (int b = 0; b < 256; b++)
                {
                    if (Fold((byte)b) == _pattern[i])
                        _shift[b] = _pattern.Length - 1 - i;
                }
            }
        }

        public override IEnumerable<long> FindAll(byte[] buffer, int offset, int length)
        {
            int end = Math.Min(buffer.Length, offset + length);
            int last = _pattern.Length - 1;
            int position = offset;
            while (position + last < end)
            {
                int i = last;
                while (i >= 0 && Fold(buffer[position + i]) == _pattern[i])
                    i--;
                if (i < 0)
                {
                    yield return position;
                    position++;
                }
                else
                {
                    position += _shift[buffer[position + last]];
                }
            }
        }

        /// <summary>
        /// The form a byte is compared in; the byte itself here.
        /// </summary>
        protected virtual byte Fold(byte b)
        {
            return b;
        }
    }
}
