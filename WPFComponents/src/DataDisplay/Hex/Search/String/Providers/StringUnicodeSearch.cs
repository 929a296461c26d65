using System.Collections.Generic;
using System.Text;

namespace WPFComponents.DataDisplay.Hex.Search.String.Providers
{
    /// <summary>
    /// Finds text stored two bytes per character, low byte first, at even and odd offsets.
    /// Characters past the Latin and Greek/Cyrillic blocks are not taken, so plain bytes read at
    /// the wrong alignment do not pass as text.
    /// </summary>
    internal class StringUnicodeSearch : StringsSearchBase
    {
        private const char LastTextChar = '\u04FF';

        public StringUnicodeSearch(StringSearchParameters parameters)
            : base(parameters)
        {
        }

        protected override int MaxBytesPerChar
        {
            get { return 2; }
        }

        protected override IEnumerable<TextRun> FindRuns(byte[] buffer, int start, int searchEnd, int end)
        {
            var runs = new List<TextRun>();
            for (int alignment = 0; alignment < 2; alignment++)
            {
                int i = start + ((start + alignment) % 2);
                while (i < searchEnd && i + 1 < end)
                {
                    if (!IsUnicodeTextChar(ReadChar(buffer, i)))
                    {
                        i += 2;
                        continue;
                    }

                    var text = new StringBuilder();
                    int runStart = i;
                    while (i + 1 < end && IsUnicodeTextChar(ReadChar(buffer, i)))
                    {
                        text.Append(ReadChar(buffer, i));
                        i += 2;
                    }
                    if (runStart < searchEnd)
                        runs.Add(new TextRun(runStart, i - runStart, text.ToString()));
                }
            }
            runs.Sort((a, b) => a.Offset.CompareTo(b.Offset));
            return runs;
        }

        private static char ReadChar(byte[] buffer, int offset)
        {
            return (char)(buffer[offset] | (buffer[offset + 1] << 8));
        }

        private bool IsUnicodeTextChar(char c)
        {
            return c <= LastTextChar && IsTextChar(c);
        }
    }
}
