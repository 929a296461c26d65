using System.Collections.Generic;
using System.Text;

namespace WPFComponents.DataDisplay.Hex.Search.String.Providers
{
    /// <summary>
    /// Finds text stored one byte per character.
    /// </summary>
    internal class StringsASCIISearch : StringsSearchBase
    {
        public StringsASCIISearch(StringSearchParameters parameters)
            : base(parameters)
        {
        }

        protected override int MaxBytesPerChar
        {
            get { return 1; }
        }

        protected override IEnumerable<TextRun> FindRuns(byte[] buffer, int start, int searchEnd, int end)
        {
            int i = start;
            while (i < searchEnd)
            {
                if (!IsTextChar((char)buffer[i]) || buffer[i] > 0x7E)
                {
                    i++;
                    continue;
                }

                var text = new StringBuilder();
                int runStart = i;
                while (i < end && buffer[i] <= 0x7E && IsTextChar((char)buffer[i]))
                {
                    text.Append((char)buffer[i]);
                    i++;
                }
                yield return new TextRun(runStart, i - runStart, text.ToString());
            }
        }
    }
}
