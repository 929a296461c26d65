/*
 * Evaluates and prints two binary range operators of formulas: a space between two operands yields
 * the cells both share, and a colon yields the smallest rectangle that holds both. Each class can
 * rebuild itself with both operands transposed to a target cell, and can build a new node of its
 * own kind from two given operands. Values are worked out by turning each operand's cell
 * enumerator into a range and comparing row and column bounds, where a range's last row is
 * RowIndex plus RowSpan minus one.
 */
namespace Office.Spreadsheet.Expressions
{
    using System;

    using Office.Spreadsheet.Extensibility;

    internal class RangeIntersectionExpression : BinaryRangeExpression
    {
        public RangeIntersectionExpression(Expression left, Expression right)
            : base(left, right)
        {
        }

        public override string GetText(TextContext context)
        {
            return string.Format("{0} {1}", this.Left.GetText(context), this.Right.GetText(context));
        }

        internal override Expression Transposed(Cell target)
        {
            return new RangeIntersectionExpression(this.Left.Transposed(target), this.Right.Transposed(target));
        }

        protected override Expression CreateExpression(CellEnumeratorExpression left, CellEnumeratorExpression right)
        {
            return new RangeIntersectionExpression(left, right);
        }

        /// <summary>
        /// The cells both ranges share; #NULL! when they share none.
        /// </summary>
        protected override ICellEnumerator CreateCellsValue(ICellEnumerator enumerator, ICellEnumerator cellEnumerator)
        {
            IRange left = enumerator.ToRange();
            IRange right = cellEnumerator.ToRange();
            // Overlap bounds are the larger start and the smaller end. For example, left RowIndex
            // 1 with RowSpan 3 covers rows 1 to 3, and right RowIndex 3 with RowSpan 3 covers rows
            // 3 to 5, so top is 3 and bottom is min(4, 6) - 1 = 3, one shared row.
            int top = Math.Max(left.RowIndex, right.RowIndex);
            int leftColumn = Math.Max(left.ColumnIndex, right.ColumnIndex);
            int bottom = Math.Min(left.RowIndex + left.RowSpan, right.RowIndex + right.RowSpan) - 1;
            int rightColumn = Math.Min(left.ColumnIndex + left.ColumnSpan, right.ColumnIndex + right.ColumnSpan) - 1;
            // With right starting at row 5 instead, top 5 exceeds bottom 3, so there is no
            // overlap. Ranges on different worksheets also give #NULL!, even when their indices
            // overlap.
            if (top > bottom || leftColumn > rightColumn || left.Worksheet != right.Worksheet)
                return new CellError(Errors.NullError);
            return CellsRange.Create((Worksheet)left.Worksheet, new RangeAddress(new CellAddress(top, leftColumn), new CellAddress(bottom, rightColumn)));
        }
    }

    internal class BoundingRangeExpression : BinaryRangeExpression
    {
        public BoundingRangeExpression(Expression left, Expression right)
            : base(left, right)
        {
        }

        /// <summary>
        /// Two plain cell references joined by a colon collapse into one range reference from the
        /// left cell to the right cell, keeping the left operand's Caller. Any other operand pair
        /// returns this node unchanged.
        /// </summary>
        internal CellEnumeratorExpression Simplified
        {
            get
            {
                if (Left is CellReferenceExpression && Right is CellReferenceExpression)
                {
                    var left = (CellReferenceExpression)Left;
                    var right = (CellReferenceExpression)Right;
                    return new RangeReferenceExpression(left.CellReference, right.CellReference, left.Caller);
                }

                return this;
            }
        }
        
        internal override Expression Transposed(Cell target)
        {
            return new BoundingRangeExpression(this.Left.Transposed(target), this.Right.Transposed(target));
        }

        public override string GetText(TextContext context)
        {
            return this.Left.GetText(context) + ":" + this.Right.GetText(context);
        }

        protected override ICellEnumerator CreateCellsValue(ICellEnumerator enumerator, ICellEnumerator cellEnumerator)
        {
            // The result is placed on this expression's own worksheet, not on the operands'
            // worksheets. Without one, the result is #REF!.
            var ws = Worksheet;
            if (ws == null)
            {
                return new CellError(Errors.RefError);
            }

            IRange left = enumerator.ToRange();
            IRange right = cellEnumerator.ToRange();

            // The corners are the smallest start and the largest end of both ranges. For example,
            // left rows 2 to 3 (RowIndex 2, RowSpan 2) and right row 5 (RowIndex 5, RowSpan 1)
            // give a first row of 2 and a last row of max(3, 5) = 5, so the gap row 4 is included.
            CellAddress first = new CellAddress(Math.Min(left.RowIndex, right.RowIndex), Math.Min(left.ColumnIndex, right.ColumnIndex));
            CellAddress last = new CellAddress(Math.Max(left.RowIndex + left.RowSpan - 1, right.RowIndex + right.RowSpan - 1), Math.Max(left.ColumnIndex + left.ColumnSpan - 1, right.ColumnIndex + right.ColumnSpan - 1));

            RangeAddress range = new RangeAddress(first, last);

            return CellsRange.Create(Worksheet, range);
        }

        protected override Expression CreateExpression(CellEnumeratorExpression left, CellEnumeratorExpression right)
        {
            return new BoundingRangeExpression(left, right);
        }
    }
}
