/*
 * Case-insensitive string comparison under the invariant culture; two nulls compare equal.
 */
using System;

namespace Office.Vml.Parsing
{
    static class StringUtilities
    {
        public static bool EqualsIgnoreCase(string a, string b)
        {
            return 0 == String.Compare(a, b, true, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
