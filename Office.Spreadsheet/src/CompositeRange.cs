/*
 * Groups an ordered list of simple ranges and answers range queries by delegating to each part.
 * Writes such as borders, values and styles go to every part in turn, and containment holds if any
 * part matches. TopLeft, spans, worksheet and style come from the first part alone. Cell indexes
 * and navigation treat the parts as concatenated in list order, and navigation wraps from the last
 * part back to the first. Members that read Ranges[0] need at least one part.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Represents a composite rectangular range in worksheet, i.e. a
    /// collection of simple ranges, possibly intersecting.
    /// </summary>
    public class CompositeRange : Range
    {
        internal override RangeAddress Address
        {
            get { throw new System.NotImplementedException(); }
        }

        public override Cell this[int row, int column]
        {
            get { throw new System.NotImplementedException(); }
        }

        internal override void CopyFromImp(CellAddress sourceTopLeft, IEnumerable<SimpleRange> source, PasteInfo fn)
        {
            throw new System.NotImplementedException();
        }

        internal override Range GetColumnRange(int index)
        {
            throw new System.NotImplementedException();
        }

        internal override Range GetRowRange(int index)
        {
            throw new System.NotImplementedException();
        }

        internal override object GetFirstCellValue(CellProperty p)
        {
            throw new System.NotImplementedException();
        }

        internal override IEnumerable<PartialRowOrColumnRange> GetPartialRowOrColumnRanges(RowOrColumn rc)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Rejects a null sequence or any null element, then copies the parts with ToList so later
        /// changes to the caller's sequence do not reach this range.
        /// </summary>
        public CompositeRange(IEnumerable<SimpleRange> ranges)
        {
            if (ranges == null)
            {
                throw new System.ArgumentException("ranges");
            }
            if (!ranges.All(r => r != null))
            {
                throw new System.ArgumentException("ranges");
            }
            this._ranges = ranges.ToList();
        }

        /// <summary>
        /// Parts kept in the order given; that order fixes cell indexes, labels, the value
        /// comparison and navigation order.
        /// </summary>
        private readonly List<SimpleRange> _ranges;

        public List<SimpleRange> Ranges
        {
            get { return this._ranges; }
        }

        internal override IEnumerable<SimpleRange> GetSimpleRanges()
        {
            return this.Ranges;
        }

        internal override void SetBorderNoUndo(Border border, BorderType borderType)
        {
            foreach (SimpleRange r in this.Ranges)
            {
                r.SetBorderNoUndo(border, borderType);
            }
        }

        /// <summary>
        /// Taken from the first part only, not the minimum over all parts.
        /// </summary>
        public override Cell TopLeft
        {
            get { return this.Ranges[0].TopLeft; }
        }

        internal override Cell FirstCell
        {
            get { return this.Ranges[0].FirstCell; }
        }

        public override int RowSpan
        {
            get { return this.Ranges[0].RowSpan; }
        }

        public override int ColumnSpan
        {
            get { return this.Ranges[0].ColumnSpan; }
        }

        public override bool IsFullRow
        {
            get { return false; }
        }

        public override bool IsFullColumn
        {
            get { return false; }
        }

        public override Worksheet Worksheet
        {
            get { return this.Ranges[0].Worksheet; }
        }

        public override string Label
        {
            // Wraps the parts' labels, joined with commas, in parentheses.
            get { return "(" + this.Ranges.Concat(rr => rr.Label, ",") + ")"; }
        }

        internal override string LabelForSelection
        {
            // Same part labels as Label but joined with spaces and without parentheses.
            get { return this.Ranges.Concat(rr => rr.Label, ' '); }
        }

        internal override bool IsSingleCell
        {
            get { return this.GetAllCells().Distinct().Take(2).Count() == 1; }
        }

        /// <summary>
        /// Tries each part alone first and falls back to ContainsCompositeRange only when no single
        /// part holds the whole range.
        /// </summary>
        internal override bool Contains(Range range)
        {
            foreach (Range r in this._ranges)
            {
                if (r.Contains(range))
                {
                    return true;
                }
            }
            return this.ContainsCompositeRange(range);
        }

        /// <summary>
        /// Numbers cells as if the parts were laid end to end: offset adds each earlier part's
        /// Surface. With parts of 6 and 4 cells, the cell at index 2 of the second part gets 6 + 2
        /// = 8. A cell in overlapping parts is indexed by the first part holding it, and a cell in
        /// no part throws NotSupportedException.
        /// </summary>
        internal override int GetCellIndex(Cell c)
        {
            int offset = 0;
            foreach (SimpleRange r in this.Ranges)
            {
                if (r.Contains(c))
                {
                    return offset + r.GetCellIndex(c);
                }
                offset += r.Surface;
            }
            throw new System.NotSupportedException();
        }

        internal override void SetCellValueNoUndo(CellProperty p, object value)
        {
            foreach (SimpleRange r in this.Ranges)
            {
                r.SetCellValueNoUndo(p, value);
            }
        }

        internal override StyleRecord GetStyleRecord()
        {
            return this.TopLeft.StyleRecord;
        }

        /// <summary>
        /// Stops at the first part that reports mixed values, or whose value differs from the
        /// parts before it. If every part is uniform with the same value, that value is returned.
        /// </summary>
        internal override object GetCellValue(CellProperty p, out bool uniform)
        {
            // Each part's call overwrites uniform, and first lets the first value be stored even
            // if it is null. Parts giving 5 and 5 return 5 with uniform true, while 5 then 7
            // return 7 with uniform false. With no parts the result is null and uniform true.
            object result = null;
            uniform = true;
            bool first = true;
            foreach (Range r in Ranges)
            {
                object value = r.GetCellValue(p, out uniform);
                if (!uniform)
                {
                    return value;
                }
                if (!first && !object.Equals(value, result))
                {
                    uniform = false;
                    return value;
                }
                first = false;
                result = value;
            }
            return result;
        }

        internal override Border GetBorder(BorderType borderType, out bool uniform)
        {
            // Reports no border and non-uniform without looking at the parts.
            uniform = false;
            return null;
        }

        internal override IEnumerable<Cell> GetNonEmptyCells()
        {
            // Yields lazily, part by part, so a cell lying in two overlapping parts is yielded
            // once for each.
            foreach (Range r in Ranges)
            {
                foreach (Cell c in r.GetNonEmptyCells())
                {
                    yield return c;
                }
            }
        }

        internal override bool Contains(CellAddress address)
        {
            foreach (Range r in Ranges)
            {
                if (r.Contains(address))
                {
                    return true;
                }
            }
            return false;
        }

        internal override RangeReference ToReference()
        {
            // Converts each part to its own reference, in order, and wraps them all in one list
            // reference.
            List<RangeReference> ranges = new List<RangeReference>();
            foreach (Range r in this.Ranges)
            {
                ranges.Add(r.ToReference());
            }
            return new RangeListReference(ranges);
        }

        internal override FlowDocument ToFlowDocument(string columnSeparator)
        {
            // Requires every part to be on the same worksheet.
            List<Worksheet> worksheets = new List<Worksheet>(Ranges.Select(r => r.Worksheet).Distinct());
            if (worksheets.Count != 1)
            {
                throw new System.NotImplementedException();
            }
            // Copies the bounding box of all parts, so cells between parts are included. Parts at
            // rows 2–3, columns 1–2 and at row 6, column 4 give rows 2–6 and columns 1–4.
            int minRow = Ranges.Min(r => r.Row);
            int minColumn = Ranges.Min(r => r.Column);
            int maxRow = Ranges.Max(r => r.Row + r.RowSpan - 1);
            int maxColumn = Ranges.Max(r => r.Column + r.ColumnSpan - 1);
            MultiCellsRange val = new MultiCellsRange(Ranges[0].Worksheet, new RangeAddress(new CellAddress(minRow, minColumn), new CellAddress(maxRow, maxColumn)));
            return val.ToFlowDocument(columnSeparator);
        }

        internal override IEnumerable<Cell> GetAllCells()
        {
            throw new System.NotImplementedException();
        }

        internal override Range Offseted(CellRelativeAddress address)
        {
            throw new System.NotImplementedException();
        }

        internal override IEnumerable<Column> GetColumns()
        {
            // Distinct lists a column shared by several parts only once.
            return this.Ranges.SelectMany(r => r.GetColumns()).Distinct();
        }

        internal override IEnumerable<Row> GetRows()
        {
            return this.Ranges.SelectMany(r => r.GetRows()).Distinct();
        }

        internal static Range CreateWithLast(CompositeRange range, SimpleRange lastRange)
        {
            // Replaces the last part with lastRange. Union also drops duplicates, so a lastRange
            // equal to an earlier part is not added again.
            return new CompositeRange(range.Ranges.Take(range.Ranges.Count - 1).Union(new[] { lastRange }));
        }

        internal override void SetStyleNoUndo(CellStyle s)
        {
            foreach (SimpleRange r in Ranges)
            {
                r.SetStyleNoUndo(s);
            }
        }

        internal override Cell GetNextCell(Cell cell, CellNavigationDirection direction)
        {
            // Uses the first part containing the cell; First throws if no part contains it.
            SimpleRange r = this.Ranges.First(rr => rr.Contains(cell));
            // Stepping back from a part's first cell moves to the previous part, wrapping to the
            // last part. That part is then asked for the cell before its own first cell.
            if (cell == r.FirstCell && direction == CellNavigationDirection.Backward)
            {
                int index = this.Ranges.IndexOf(r);
                index--;
                if (index < 0)
                {
                    index = this.Ranges.Count - 1;
                }
                r = Ranges[index];
                return r.GetNextCell(r.FirstCell, CellNavigationDirection.Backward);
            }
            else
            {
                Cell result = r.GetNextCell(cell, direction);
                // When the part's step comes back to its first cell, the part has been exhausted,
                // so the move goes on to the next part's first cell, wrapping to part 0.
                if (result == r.FirstCell && direction == CellNavigationDirection.Forward)
                {
                    int index = Ranges.IndexOf(r);
                    index++;
                    if (index > Ranges.Count - 1)
                    {
                        index = 0;
                    }
                    r = Ranges[index];
                    return r.FirstCell;
                }
                return result;
            }
        }
    }
}
