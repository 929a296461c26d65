using System;

namespace Components.Search
{
    /// <summary>
    /// <see cref="CheckFilter"/> implementations.
    /// </summary>
    public static class Filters
    {
        /// <summary>
        /// True iff data contains the filter, ignoring case. Spaces around the filter are ignored,
        /// so the conditions of "foo &amp;&amp; bar" match "foo" and "bar". Null data matches
        /// nothing.
        /// </summary>
        public static bool SubstringFilter(string filter, string data)
        {
            if (data == null)
            {
                return false;
            }
            return data.IndexOf(filter.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
