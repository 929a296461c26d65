/*
 * Formats a cell when the CellValueCounter built over the rule's range reports the cell's value as
 * a duplicate.
 */
using System;
using Office.Core;

namespace Office.Spreadsheet
{
    public class DuplicateValuesFormattingRule : StandardConditionalFormattingRule
    {
        CellValueCounter counter;
        internal override ConditionalFormattingType Type
        {
            get
            {
                return ConditionalFormattingType.DuplicateValues;
            }
        }

        /// <summary>
        /// counter is set only by ApplyRange, so ApplyRange must run before any Apply call.
        /// </summary>
        internal override bool Apply(Cell cell)
        {
            return ApplyStyle(cell, this.counter.IsDuplicate(cell.Value));
        }

        internal override void ApplyRange(Range range)
        {
            this.counter = new CellValueCounter(range);
        }
    }
}
