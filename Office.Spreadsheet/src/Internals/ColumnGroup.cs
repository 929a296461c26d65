/*
 * A group of adjacent worksheet columns that runs from First to Last. Next is the column right
 * after Last, and TotalWidth includes its width.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet.Internals
{
    public class ColumnGroup : ChildGroup
    {
        internal ColumnGroup(Group parent, Column first, Column next) : base(parent, first, next) { }

        protected override void NotifyTotalChanged()
        {
            NotifyPropertyChanged("TotalWidth");
        }

        internal override IEnumerable<Dimension> GetDimensions(bool includeNext)
        {
            for (int i = First.Index; i <= Last.Index; ++i)
                yield return First.Worksheet.Columns[i];
            if (includeNext)
                yield return Next;
        }

        public Column Next
        {
            get { return Last.Worksheet.Columns[Last.Index + 1]; }
        }

        public double TotalWidth
        {
            // Example: First.Offset 0, Next.Offset 120 and Next.ActualWidth 20 give 140, the span
            // from the start of First to the end of Next.
            get { return Next.Offset - First.Offset + Next.ActualWidth; }
        }

        protected override Dimension GetDimension(int i)
        {
            return First.Worksheet.Columns[i];
        }
    }
}
