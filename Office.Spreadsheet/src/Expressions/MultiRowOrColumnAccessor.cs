/*
 * Joins a list of RowOrColumnAccessor parts into one string separated by colons. Each part prints
 * itself in brackets, so two parts print as "[a]:[b]".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Office.Spreadsheet.Expressions
{
    internal class MultiRowOrColumnAccessor
    {
        private readonly List<RowOrColumnAccessor> _accessors;

        public MultiRowOrColumnAccessor(List<RowOrColumnAccessor> accessors)
        {
            _accessors = accessors;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            for (int i = 0; i < _accessors.Count; i++)
            {
                sb.Append(_accessors[i]);

                // The separator goes only between parts, never after the last one; an empty list
                // gives an empty string.
                if (i < _accessors.Count - 1)
                    sb.Append(":");
            }

            return sb.ToString();
        }
    }
}
