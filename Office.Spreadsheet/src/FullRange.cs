/*
 * Base for ranges made of whole rows or columns, described by an ordered run of Dimension objects
 * that subclasses supply through FirstDimension, LastDimension, GetDimensions and GetBorders.
 * Reads take the first dimension's value as the range's value and compare it against the non-empty
 * cells. Writes go both to the non-empty cells and to every dimension. Pasting clears the target,
 * copies cells shifted by the top-left offset, and for whole-dimension sources also copies
 * dimension data paired by position. Flow document export first shrinks the range to the bounding
 * box of its non-empty cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office.Spreadsheet.Expressions;
using Office.Spreadsheet.Extensibility;
using System.Windows.Documents;
namespace Office.Spreadsheet
{
    public abstract class FullRange : SimpleRange
    {
        /// <summary>
        /// Label joins the labels of these two ends with a colon, and Worksheet is taken from
        /// FirstDimension alone.
        /// </summary>
        internal abstract Dimension FirstDimension { get; }
        internal abstract Dimension LastDimension { get; }
        /// <summary>
        /// CopyFullFrom and CopyDimensions pair the dimensions of two ranges by their position in
        /// this sequence, so its order matters.
        /// </summary>
        internal abstract IEnumerable<Dimension> GetDimensions();
        internal abstract IEnumerable<Border> GetBorders(BorderType borderType);

        internal override object GetFirstCellValue(CellProperty p)
        {
            return FirstDimension.GetCellValue(p);
        }

        internal override IEnumerable<SimpleRange> GetSimpleRanges()
        {
            yield return this;
        }

        /// <summary>
        /// Clears the target before copying, so nothing already in it survives the paste. The
        /// optional per-dimension clear runs first, then every non-empty cell is cleared, then
        /// source cells are written.
        /// </summary>
        internal override void CopyFromImp(CellAddress sourceTopLeft, IEnumerable<SimpleRange> sources, PasteInfo pasteInfo)
        {
            RangeFunction p = pasteInfo.Functions;
            if (p.ClearDimension != null)
                foreach (Dimension i in GetDimensions())
                    p.ClearDimension(i);
            foreach (Cell i in GetNonEmptyCells())
                p.ClearCell(i);

            // Every source cell moves by this offset. For example, a target top-left of (5,0) and
            // a source top-left of (2,0) put a source cell at (4,1) into (7,1).
            CellRelativeAddress diff = Address.TopLeft - sourceTopLeft;
            foreach (SimpleRange i in sources)
            {
                foreach (Cell j in i.GetNonEmptyCells())
                    p.CopyFunction(j, Worksheet[j.Address + diff], pasteInfo);

                // Only whole-dimension sources also carry dimension-level data across; plain cell
                // ranges copy just their cells.
                if (i is FullRange)
                    CopyFullFrom(sourceTopLeft, (FullRange)i, p);
            }
        }

        private void CopyFullFrom(CellAddress sourceTopLeft, FullRange fullRange, RangeFunction fn)
        {
            List<Dimension> dims1 = new List<Dimension>(GetDimensions());
            List<Dimension> dims2 = new List<Dimension>(fullRange.GetDimensions());
            // Dimensions are paired by position and any extra ones are left alone. Copying 3
            // source rows onto 5 target rows touches only the first 3 target rows.
            int count = Math.Min(dims1.Count, dims2.Count);
            for (int i = 0; i < count; i ++)
                fn.CopyRangeFunction(dims2[i], dims1[i]);
        }

        internal override StyleRecord GetStyleRecord()
        {
            return FirstDimension.StyleRecord;
        }

        internal override bool IsSingleCell
        {
            get { return false; }
        }

        internal sealed override System.Windows.Documents.FlowDocument ToFlowDocument(string columnSeparator)
        {
            MultiCellsRange r = ToMultiCellsRange();
            return r.ToFlowDocument(columnSeparator);
        }

        private MultiCellsRange ToMultiCellsRange()
        {
            // The start is FirstCell, so the box always includes it even when the range has no
            // non-empty cells. With FirstCell at (2,0) and non-empty cells at (4,3) and (3,1), the
            // result spans (2,0) to (4,3).
            int top = FirstCell.Row.Index;
            int bottom = top;
            int left = FirstCell.Column.Index;
            int right = left;
            foreach (Cell i in GetNonEmptyCells())
            {
                top = Math.Min(top, i.Row.Index);
                bottom = Math.Max(bottom, i.Row.Index);
                left = Math.Min(left, i.Column.Index);
                right = Math.Max(right, i.Column.Index);
            }
            return new MultiCellsRange(
                Worksheet[top, left],
                Worksheet[bottom, right]);
        }

        internal override object GetCellValue(CellProperty p, out bool uniform)
        {
            Dimension d = FirstDimension;
            object firstValue = d.GetCellValue(p);
            // The first dimension's value is the reference. The first differing cell ends the
            // scan, and firstValue is returned even then. With no non-empty cells the range counts
            // as uniform.
            foreach (Cell i in GetNonEmptyCells())
            {
                object o = i.GetCellValue(p);
                if (!object.Equals(o, firstValue))
                {
                    uniform = false;
                    return firstValue;
                }
            }
            uniform = true;
            return firstValue;
        }

        internal void SetCellValueNoUndoForSelf(CellProperty p, object value)
        {
            foreach (Cell i in GetNonEmptyCells())
                i.SetCellValue(p, value);
            // Dimensions are written after the cells, so cells that exist now get the value
            // directly and the dimension level holds it for the rest.
            foreach (Dimension i in GetDimensions())
                i.SetCellValue(p, value);
        }

        internal override void SetStyleNoUndo(CellStyle s)
        {
            foreach (Cell i in GetNonEmptyCells())
                i.SetStyle(s);
            foreach (Dimension i in GetDimensions())
                i.SetStyle(s);
        }

        internal override void SetStyleRecordNoUndo(StyleRecord styleRecord)
        {
            base.SetStyleRecordNoUndo(styleRecord);
            // After the base handling, each dimension also gets the record so the whole rows or
            // columns carry it.
            foreach (Dimension i in GetDimensions())
                i.SetStyleRecordSafe(styleRecord);
        }

        internal override IEnumerable<Cell> GetNonEmptyCells()
        {
            // Picks the cheaper walk: if the sheet holds fewer non-volatile cells than the index
            // distance between the two ends, it filters all of them with Contains; otherwise it
            // asks each dimension. For rows 0 to 9999 on a sheet with 50 such cells, only those 50
            // are checked.
            if (Worksheet.NonVolatileCells.Count < LastDimension.Index - FirstDimension.Index)
            {
                foreach (Cell cell in Worksheet.NonVolatileCells)
                {
                    if (Contains(cell))
                        yield return cell;
                }
            }
            else
            {
                foreach (Dimension i in GetDimensions())
                    foreach (Cell j in i.GetNonEmptyCells())
                        yield return j;
            }
        }

        public override string Label
        {
            get { return FirstDimension.Label + ":" + LastDimension.Label; }
        }

        public sealed override Worksheet Worksheet
        {
            get { return FirstDimension.Worksheet; }
        }

        internal void CopyDimensions(FullRange source)
        {
            // Moves rather than copies: each source dimension's style record is cleared after
            // being handed to the target at the same position, and only the shorter count is
            // processed.
            List<Dimension> sourceDimensions = new List<Dimension>(source.GetDimensions());
            List<Dimension> thisDimensions = new List<Dimension>(this.GetDimensions());
            int count = Math.Min(sourceDimensions.Count, thisDimensions.Count);
            for (int i = 0; i <count; i ++)
            {
                StyleRecord r = sourceDimensions[i].StyleRecord;
                sourceDimensions[i].ClearStyleRecord();
                thisDimensions[i].SetStyleRecordSafe(r);
            }
        }

        internal sealed override Border GetBorder(BorderType borderType, out bool uniform)
        {
            // Distinct relies on the default equality of Border. Zero distinct borders count as
            // uniform with null, one is returned as uniform, and more than one reports not uniform
            // with null.
            List<Border> borders = GetBorders(borderType).Distinct().ToList();
            switch (borders.Count)
            {
                case 0:
                    uniform = true;
                    return null;
                case 1:
                    uniform = true;
                    return borders[0];
                default:
                    uniform = false;
                    return null;
            }
        }
    }
}
