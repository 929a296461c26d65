/*
 * A search hit records where the data matched (offset and length, both long), the matched text and
 * its value type. The collection is a plain list of hits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Zalvetor.LegacyPlugins.Search.String
{
    [DebuggerDisplay("Value={Value}, Length={Length}, Offset={Offset}")]
    public class SearchResult
    {
        /// <summary>
        /// Leaves Value and ValueType null and Offset and Length zero until they are set.
        /// </summary>
        public SearchResult()
        {
        }

        public SearchResult(long offset, long length, string value, Type valueType)
        {
            Offset = offset;
            Length = length;
            Value = value;
            ValueType = valueType;
        }

        /// <summary>
        /// Defaults ValueType to string.
        /// </summary>
        public SearchResult(long offset, long length, string value)
            : this(offset, length, value, typeof(string))
        {
        }

        public long Offset { get; set; }
        public long Length { get; set; }
        public string Value { get; set; }
        public Type ValueType { get; set; }
    }

    public class SearchResultCollection : List<SearchResult>
    {
    }
}
