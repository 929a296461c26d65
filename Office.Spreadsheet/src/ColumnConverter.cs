/*
 * Converts between column letters and zero-based column indexes.
 */
using System;

namespace Office.Spreadsheet
{
    internal class ColumnConverter
    {
        /// <summary>
        /// Parsing stops at the first non-letter, so "AB12" reads as "AB". Letters are expected in
        /// upper case. For example, "AB" gives 0, then (0+1)*26 = 26, then +1 = 27.
        /// </summary>
        public static int ColumnNameToIndex(string s)
        {
            int total = 0;

            for (int i = 0; i < s.Length; ++i)
            {
                var c = s[i];
                if (!char.IsLetter(c))
                    return total;

                if (i > 0)
                    total = (total + 1) * 26;
                total += c - 'A';
            }
            return total;
        }

        /// <summary>
        /// For example, 27 gives 27 % 26 = 1, which is 'B'. Then i becomes 27/26 - 1 = 0, which
        /// gives 'A', so the result is "AB".
        /// </summary>
        public static string IndexToName(int Index)
        {
            if (Index == 0)
                return "A";
            string Str = "";
            for (int i = Index; i >= 0; i = i / 26 - 1)
            {
                int j = i % 26;
                char ch = (char)((ushort)'A' + (ushort)j);
                Str = ch + Str;
            }
            return Str;
        }
    }
}
