/*
 * Holds one accessor value and prints it wrapped in square brackets, so "Total" prints as
 * "[Total]".
 */
using System.Linq;
using System.Text;

namespace Office.Spreadsheet.Expressions
{
    internal class RowOrColumnAccessor
    {
        private readonly string _value;

        public RowOrColumnAccessor(string value)
        {
            _value = value;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append('[');
            // Appending a null value adds nothing, which gives "[]".
            sb.Append(_value);
            sb.Append(']');

            return sb.ToString();
        }

    }
}
