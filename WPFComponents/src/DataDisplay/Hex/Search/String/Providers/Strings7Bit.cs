using System.Collections.Generic;
using System.Text;
using Utils.Data;

namespace WPFComponents.DataDisplay.Hex.Search.String.Providers
{
    /// <summary>
    /// Finds text packed seven bits per character (as in SMS), at each of the eight bit offsets of
    /// a byte, in normal or reversed bit order.
    /// </summary>
    internal class Strings7Bit : StringsSearchBase
    {
        private readonly bool _reversed;

        public Strings7Bit(StringSearchParameters parameters, bool reversed)
            : base(parameters)
        {
            _reversed = reversed;
        }

        protected override int MaxBytesPerChar
        {
            get { return 1; }
        }

        protected override IEnumerable<TextRun> FindRuns(byte[] buffer, int start, int searchEnd, int end)
        {
            var runs = new List<TextRun>();
            long endBit = (long)end * 8;
            for (int bitOffset = 0; bitOffset < 8; bitOffset++)
            {
                long bit = (long)start * 8 + bitOffset;
                while (bit / 8 < searchEnd && bit + 7 <= endBit)
                {
                    if (!IsSevenBitTextChar(ReadChar(buffer, bit)))
                    {
                        bit += 7;
                        continue;
                    }

                    var text = new StringBuilder();
                    long runStart = bit;
                    while (bit + 7 <= endBit && IsSevenBitTextChar(ReadChar(buffer, bit)))
                    {
                        text.Append(ReadChar(buffer, bit));
                        bit += 7;
                    }

                    int offset = (int)(runStart / 8);
                    int length = (int)((bit + 7) / 8) - offset;
                    runs.Add(new TextRun(offset, length, text.ToString()));
                }
            }
            runs.Sort((a, b) => a.Offset.CompareTo(b.Offset));
            return runs;
        }

        private char ReadChar(byte[] buffer, long bit)
        {
            return TextOperations.Read7Bit(buffer, (int)bit, 7, _reversed)[0];
        }

        private bool IsSevenBitTextChar(char c)
        {
            return c >= ' ' && c <= '~' && IsTextChar(c);
        }
    }
}
