/*
 * Formats a cell when the CellValueCounter built over the rule's range reports its value as
 * unique.
 */
using System;
using Office.Core;

namespace Office.Spreadsheet
{
    public class UniqueValuesFormattingRule : StandardConditionalFormattingRule
    {
        CellValueCounter counter;

        internal override ConditionalFormattingType Type
        {
            get
            {
                return ConditionalFormattingType.UniqueValues;
            }
        }

        /// <summary>
        /// Apply reads counter, which only ApplyRange sets, so ApplyRange must come first.
        /// </summary>
        internal override bool Apply(Cell cell)
        {
            return ApplyStyle(cell, this.counter.IsUnique(cell.Value));
        }

        internal override void ApplyRange(Range range)
        {
            this.counter = new CellValueCounter( range);
        }
    }
}
