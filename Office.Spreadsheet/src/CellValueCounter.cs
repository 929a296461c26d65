/*
 * Counts how often each non-null cell value occurs in a range, once at construction, and answers
 * whether a given value occurs exactly once or more than once. Later edits to the range are not
 * reflected.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet
{
    internal class CellValueCounter
    {
        private readonly Dictionary<object, int> valueCounts;
        public CellValueCounter(Range range)
        {
            valueCounts = new Dictionary<object, int>();
            foreach (Cell c in range.GetNonEmptyCells())
            {
                if (c.Value != null)
                {
                    int valueCount=0;
                    // Removing and re-adding the entry with the incremented count updates the
                    // tally. Keys match by the value's Equals, so a boxed int 1 and a boxed double
                    // 1.0 are counted separately.
                    if (valueCounts.TryGetValue(c.Value, out valueCount))
                    {
                        valueCounts.Remove(c.Value);                        
                    }
                    valueCount++;
                    valueCounts.Add(c.Value, valueCount);
                }
            }
        }
        internal bool IsUnique(object value)
        {
            // A null value, or one not found in the range, is reported as neither unique nor
            // duplicate.
            if (value == null)
                return false;
            int valueCount = 0;
            bool exists = valueCounts.TryGetValue(value, out valueCount);
            if (!exists)                            
                return false;

            return valueCount == 1;                                                            
        }

        internal bool IsDuplicate(object value)
        {
            if (value == null)
                return false;
            int valueCount = 0;
            bool exists = valueCounts.TryGetValue(value, out valueCount);
            if(!exists)            
                return false;

            return valueCount > 1;
        }
    }
}
