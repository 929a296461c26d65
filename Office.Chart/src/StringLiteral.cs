/*
 * Serves as a literal string data source that holds StringValue entries, each with an index and
 * its text. The params constructor numbers entries by their position in the input and skips nulls
 * without reusing their index, so ("a", null, "c") gives indexes 0 and 2. Values exposes the same
 * entries typed as objects.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Chart
{
    public class StringLiteral : DataSource
    {
        readonly IEnumerable<StringValue> values = new List<StringValue>();

        public StringLiteral()
        {
        }

        /// <summary>
        /// Keeps the given sequence itself rather than a copy, so later changes to it show through
        /// StringValues.
        /// </summary>
        public StringLiteral(IEnumerable<StringValue> values)
        {
            this.values = values;
        }

        public StringLiteral(params string[] strings)
        {
            var l = new List<StringValue>();
            int i = 0;
            foreach (var s in strings)
            {
                if (s != null)
                    l.Add(new StringValue(i, s));
                i++;
            }
            this.values = l;
        }

        public IEnumerable<StringValue> StringValues
        {
            get { return values; }
        }

        public override IEnumerable<object> Values
        {
            get
            {
                foreach (StringValue o in StringValues)
                    yield return o;
            }
        }

        /// <summary>
        /// Numbers the entries from zero. For example from 3 to 5 gives (0,"3"), (1,"4"), (2,"5"),
        /// and from greater than to gives an empty literal.
        /// </summary>
        [Obsolete]
        internal static StringLiteral NewStringLiteral(int from, int to)
        {
            var l = new List<StringValue>();
            for (int i = from; i <= to; i++)
                l.Add(new StringValue(i - from, i.ToString()));
            return new StringLiteral(l);
        }
    }
}
