/*
 * Represents a rectangular block of cells on one worksheet, described by a RangeAddress that can
 * grow during construction so that spanned cells overlapping it are fully covered. Corner and
 * indexer accessors turn positions relative to the address into worksheet cells. The edge walkers
 * step cell by cell from one corner to another. Reads such as GetNonEmptyCells, GetCellValue and
 * GetBorder choose between two lookups: visiting each address in the range, or scanning the
 * worksheet's NonVolatileCells, whichever is smaller. Writes apply a value, style or border to
 * each cell that GetAllCells or an edge walker yields.
 */
using System;
using System.Collections.Generic;
using Office.Spreadsheet.Expressions;
using System.Linq;

namespace Office.Spreadsheet {
    public class MultiCellsRange : CellsRange {

        public override int Column {
            get {
                return _address.TopLeft.Column;
            }
        }

        public override string ToString() {
            return base.ToString() + Label;
        }

        public override int Row {
            get {
                return _address.TopLeft.Row;
            }
        }

        public override string Label {
            get {
                return _address.Label;
            }
        }

        public override Worksheet Worksheet {
            get {
                return _worksheet;
            }
        }

        internal override RangeAddress Address {
            get {
                return _address;
            }
        }

        public override int ColumnSpan {
            get {
                return Address.ColumnSpan;
            }
        }

        public override int RowSpan {
            get {
                return Address.RowSpan;
            }
        }

        internal override Cell FirstCell {
            get {
                return TopLeft;
            }
        }

        /// <summary>
        /// Row and column are offsets from TopLeft, not worksheet indexes; for a range starting at
        /// row 3, column 4, this[1, 2] returns Worksheet[4, 6].
        /// </summary>
        public override Cell this[int row, int column] {
            get {
                return Worksheet[Row + row, Column + column];
            }
        }

        public override Cell TopLeft {
            get {
                return Worksheet[_address.TopLeft];
            }
        }

        public override Cell BottomLeft {
            get {
                return Worksheet[_address.BottomLeft];
            }
        }

        public override Cell TopRight {
            get {
                return Worksheet[_address.TopRight];
            }
        }

        public override Cell BottomRight {
            get {
                return Worksheet[_address.BottomRight];
            }
        }

        /// <summary>
        /// Yields worksheet columns from the left column to the right column, both included; the
        /// bound is read from Address on every iteration.
        /// </summary>
        internal override IEnumerable<Column> GetColumns() {
            RangeAddress address = Address;
            CellAddress topLeft = address.TopLeft;
            int column = topLeft.Column;
            for (int i = column; i <= Address.BottomRight.Column; i++) {
                yield return Worksheet.Columns[i];
            }
        }

        internal override IEnumerable<Row> GetRows() {
            RangeAddress address = Address;
            CellAddress topLeft = address.TopLeft;
            int row = topLeft.Row;
            for (int i = row; i <= Address.BottomRight.Row; i++) {
                yield return Worksheet.Rows[i];
            }
        }

        /// <summary>
        /// Scans every worksheet row and keeps those between the top and bottom rows. The early
        /// break assumes Worksheet.Rows yields rows in ascending Index order.
        /// </summary>
        internal override IEnumerable<Row> GetNonEmptyRows() {
            RangeAddress address = Address;
            CellAddress topLeft = address.TopLeft;
            int min = topLeft.Row;
            int max = Address.BottomRight.Row;
            foreach (Row row in Worksheet.Rows) {
                if (row.Index >= min) {
                    if (row.Index > max) {
                        break;
                    }
                    yield return row;
                }
            }
        }

        /// <summary>
        /// Walks down from TopLeft and yields each cell before comparing with BottomLeft, so a
        /// one-row range yields exactly one cell. The loop ends only when a Down step lands exactly
        /// on BottomLeft.
        /// </summary>
        internal override IEnumerable<Cell> GetLeftCells() {
            CellAddress address = Address.TopLeft;
            for (; ; ) {
                yield return Worksheet[address];
                if (address.Equals(_address.BottomLeft)) {
                    break;
                }
                address = address.GetNeighbor(NavigationDirection.Down);
            }
        }

        /// <summary>
        /// Same walk as GetLeftCells, down the right column from TopRight to BottomRight.
        /// </summary>
        internal override IEnumerable<Cell> GetRightCells() {
            CellAddress address = Address.TopRight;
            for (; ; ) {
                yield return Worksheet[address];
                if (address.Equals(_address.BottomRight)) {
                    break;
                }
                address = address.GetNeighbor(NavigationDirection.Down);
            }
        }

        /// <summary>
        /// Walks right along the top row from TopLeft until TopRight is reached, yielding that cell
        /// too.
        /// </summary>
        internal override IEnumerable<Cell> GetTopCells() {
            CellAddress address = Address.TopLeft;
            for (; ; ) {
                yield return Worksheet[address];
                if (address.Equals(_address.TopRight)) {
                    break;
                }
                address = address.GetNeighbor(NavigationDirection.Right);
            }
        }

        /// <summary>
        /// Walks right along the bottom row from BottomLeft until BottomRight is reached, yielding
        /// that cell too.
        /// </summary>
        internal override IEnumerable<Cell> GetBottomCells() {
            CellAddress address = Address.BottomLeft;
            for (; ; ) {
                yield return Worksheet[address];
                if (address.Equals(_address.BottomRight)) {
                    break;
                }
                address = address.GetNeighbor(NavigationDirection.Right);
            }
        }

        /// <summary>
        /// Yields only cells stored in NonVolatileCells that lie in the range, choosing the cheaper
        /// of two lookups. With a 2x3 range (surface 6) and 100 stored cells, it looks up each of
        /// the 6 addresses. Otherwise it filters all stored cells through Contains.
        /// </summary>
        public IEnumerable<Cell> GetEnumerator() {
            if (Address.Surface < Worksheet.NonVolatileCells.Count) {
                // Keyed by the cell's own Address, so a cell returned for more than one address is
                // yielded only once.
                Dictionary<CellAddress, Cell> result = new Dictionary<CellAddress, Cell>(new CellAddressComparer());
                foreach (var address in Address.GetCellAddresses()) {
                    Cell cell2 = Worksheet.NonVolatileCells.GetItemIfAny(address);
                    if (cell2 != null && !result.ContainsKey(cell2.Address)) {
                        result.Add(cell2.Address, cell2);
                    }
                }
                foreach (Cell cell in result.Values) {
                    yield return cell;
                }
            }
            else {
                foreach (Cell cell in Worksheet.NonVolatileCells) {
                    if (!Contains(cell)) {
                        continue;
                    }
                    yield return cell;
                }
            }
        }

        /// <summary>
        /// Take(2) is enough to tell the three cases apart: no borders, one distinct border
        /// (uniform), or several. A null from a cell without ActualBorders counts as a distinct
        /// value. So all-null gives one element and returns null with uniform true, while null
        /// mixed with a border gives uniform false. The empty case happens, for example, for
        /// InsideVertical on a one-column range.
        /// </summary>
        internal override Border GetBorder(BorderType borderType, out bool uniform) {
            List<Border> list = GetBorders(borderType).Distinct().Take(2).ToList();
            switch (list.Count) {
                case 0:
                    uniform = true;
                    return null;
                case 1:
                    uniform = true;
                    return list[0];
                default:
                    uniform = false;
                    return null;
            }
        }

        /// <summary>
        /// Edge types read the matching border of each cell on that edge, with null where the cell
        /// has no ActualBorders.
        /// </summary>
        private IEnumerable<Border> GetBorders(BorderType borderType) {
            switch (borderType) {
                case BorderType.LeftEdge:
                case BorderType.TopEdge:
                case BorderType.RightEdge:
                case BorderType.BottomEdge:
                    return GetBorderCells(borderType).Select(c => c.ActualBorders == null ? null : c.ActualBorders.GetBorder(borderType));
                // Pairs each cell with its right neighbour, giving RowSpan * (ColumnSpan - 1)
                // pairs; a 2x3 range yields 4 pairs.
                case BorderType.InsideVertical: {
                        List<CellPair> list = new List<CellPair>();
                        for (int i1 = Row; i1 < Row + RowSpan; ++i1) {
                            for (int i2 = Column; i2 < Column + ColumnSpan - 1; ++i2)
                                list.Add(new CellPair(Worksheet[i1, i2], Worksheet[i1, i2 + 1]));
                        }
                        return list.SelectMany(pair => pair.GetVerticalBorders());
                    }
                // Pairs each cell with the cell below it, giving (RowSpan - 1) * ColumnSpan pairs.
                case BorderType.InsideHorizontal: {
                        List<CellPair> list = new List<CellPair>();
                        for (int i1 = Row; i1 < Row + RowSpan - 1; ++i1) {
                            for (int i2 = Column; i2 < Column + ColumnSpan; ++i2)
                                list.Add(new CellPair(Worksheet[i1, i2], Worksheet[i1 + 1, i2]));
                        }
                        return list.SelectMany(pair => pair.GetHorizontalBorders());
                    }
                // Diagonals combine the borders of non-empty rows, non-empty columns and non-empty
                // cells; a missing Borders object maps to null, which GetBorder treats as a
                // distinct value.
                case BorderType.DiagonalDown:
                case BorderType.DiagonalUp:
                    IEnumerable<Borders> rows = GetNonEmptyRows().Select(r => r.Borders);
                    IEnumerable<Borders> columns = GetNonEmptyColumns().Select(r => r.Borders);
                    IEnumerable<Borders> cells = GetNonEmptyCells().Select(r => r.ActualBorders);
                    return rows.Concat(columns).Concat(cells).Select(b => b == null ? null : b.GetBorder(borderType));
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Unlike GetNonEmptyCells, yields the worksheet indexer's result for every address in the
        /// rectangle, stored or not.
        /// </summary>
        internal override IEnumerable<Cell> GetAllCells() {
            foreach (CellAddress address in Address.GetCellAddresses()) {
                yield return Worksheet[address];
            }
        }

        /// <summary>
        /// Repeats adjustForSpans until it reports no growth. Each extension can bring in further
        /// spanned cells reaching even further out, so one pass is not enough: growing to take in
        /// one span can newly overlap another span that extends past the new edge.
        /// </summary>
        internal MultiCellsRange (Worksheet owner, RangeAddress address)
        {
            _worksheet = owner;
            _address = address;
            while (adjustForSpans())
            {
            }
        }

        /// <summary>
        /// Builds the address from the two cells' addresses on the first cell's worksheet, then
        /// adjusts for spans like the main constructor.
        /// </summary>
        internal MultiCellsRange(Cell topLeft, Cell bottomRight)
            : this(topLeft.Worksheet, new RangeAddress(topLeft.Address, bottomRight.Address)) {
        }

        /// <summary>
        /// With adjustForSpans false the range keeps exactly the given address, even if it cuts
        /// through a spanned cell.
        /// </summary>
        internal MultiCellsRange(Worksheet owner, RangeAddress address, bool adjustForSpans) {
            _worksheet = owner;
            _address = address;
            if (adjustForSpans) {
                while (this.adjustForSpans())
                {
                }
            }
        }

        /// <summary>
        /// Returns true if the address grew in this pass. It uses the same size test as
        /// GetEnumerator to pick a strategy. The first branch looks up the stored cell at each
        /// address in the range. The second branch tests each stored spanned cell whose span
        /// rectangle intersects the range, wherever that cell is anchored. In both cases the
        /// address is extended only as far as the span's bottom-right corner.
        /// </summary>
        private bool adjustForSpans() {
            bool xresult = false;
            int i = (_address.ColumnSpan * _address.RowSpan);
            int count = Worksheet.NonVolatileCells.Count;
            if (i < count) {
                // examine rangeAddress
                foreach (CellAddress address in _address.GetCellAddresses()) {
                    Cell cellIfAny = Worksheet.NonVolatileCells.GetItemIfAny(address);
                    if ((cellIfAny != null) && cellIfAny.HasSpan) {
                        RangeAddress address2 = Address;
                        // Address reflects any extension already made in this pass, so a span
                        // already covered causes no further change.
                        if (!address2.Contains(cellIfAny.GetBottomRight())) {
                            _address = _address.Extend(cellIfAny.GetBottomRight());
                            xresult = true;
                        }
                    }
                }
            }
            else {
                // search in cells
                foreach (Cell cellSpan in Worksheet.NonVolatileCells.Where(c => c != null && c.HasSpan)) {
                    RangeAddress address = new RangeAddress(cellSpan.Address, cellSpan.GetBottomRight());
                    if (address.Intersects(this.Address)) {
                        if (!this.Address.Contains(cellSpan.GetBottomRight())) {
                            this._address = this._address.Extend(cellSpan.GetBottomRight());
                            xresult = true;
                        }
                    }
                }
            }
            // A true result makes the constructor loop run another pass over the enlarged address.
            return xresult;
        }

        internal override object GetFirstCellValue(CellProperty p) {
            return TopLeft.GetCellValue(p);
        }

        /// <summary>
        /// Both corners are anchored in row and column, giving an absolute reference such as the
        /// one for TopLeft to BottomRight.
        /// </summary>
        internal override RangeReference ToReference() {
            return new MultiCellsRangeReference(new StaticCellReference(new AnchoredRowReference(TopLeft.Row, true), new AnchoredColumnReference(TopLeft.Column, true)), new StaticCellReference(new AnchoredRowReference(BottomRight.Row, true), new AnchoredColumnReference(BottomRight.Column, true)));
        }

        /// <summary>
        /// Shifts the address by diff onto the given worksheet; the two-argument constructor then
        /// readjusts for spans on that sheet.
        /// </summary>
        internal override SimpleRange ProjectedSimple(Worksheet worksheet, CellRelativeAddress diff) {
            return new MultiCellsRange(worksheet, _address + diff);
        }

        /// <summary>
        /// After sorting by row, then column (or column, then row), cells of one row or column are
        /// consecutive. So one PartialRowOrColumnRange is emitted per distinct row or column,
        /// spanning this range's full width or height. For example, non-empty cells in rows 5, 5
        /// and 7 yield two ranges, at rows 5 and 7, each ColumnSpan wide and starting at TopLeft's
        /// column.
        /// </summary>
        internal override IEnumerable<PartialRowOrColumnRange> GetPartialRowOrColumnRanges(RowOrColumn rc) {
            List<Cell> cs = new List<Cell>(GetNonEmptyCells());
            cs.Sort(delegate (Cell c1, Cell c2) {
                switch (rc) {
                    case RowOrColumn.Row: {
                            int d = c1.Row.Index.CompareTo(c2.Row.Index);
                            if (d != 0)
                                return d;
                            return c1.Column.Index.CompareTo(c2.Column.Index);
                        }
                    case RowOrColumn.Column: {
                            int d = c1.Column.Index.CompareTo(c2.Column.Index);
                            if (d != 0)
                                return d;
                            return c1.Row.Index.CompareTo(c2.Row.Index);
                        }
                    default:
                        throw new NotSupportedException();
                }
            });
            Cell prev = null;
            foreach (Cell c in cs) {
                switch (rc) {
                    case RowOrColumn.Row: {
                            if (prev == null || prev.Row != c.Row)
                                yield return new PartialRowOrColumnRange(Worksheet, new CellAddress(c.Row.Index, TopLeft.Column.Index), ColumnSpan, rc);
                            break;
                        }
                    case RowOrColumn.Column: {
                            if (prev == null || prev.Column != c.Column)
                                yield return new PartialRowOrColumnRange(Worksheet, new CellAddress(TopLeft.Row.Index, c.Column.Index), RowSpan, rc);
                            break;
                        }
                    default:
                        break;
                }
                prev = c;
            }
        }

        internal override StyleRecord GetStyleRecord() {
            return TopLeft.StyleRecord;
        }

        internal FullColumnRange ToFullColumnRange() {
            return new FullColumnRange(TopLeft.Column, BottomRight.Column);
        }

        /// <summary>
        /// Addresses alone do not say which sheet they belong to, so ranges on different worksheets
        /// never intersect.
        /// </summary>
        internal bool Intersects(CellsRange other) {
            if (Worksheet != other.Worksheet)
                return false;
            return Address.Intersects(other.Address);
        }

        internal override void SetCellValueNoUndo(CellProperty p, object value) {
            foreach (Cell c in GetAllCells()) {
                c.SetCellValue(p, value);
            }
        }

        /// <summary>
        /// Only non-empty cells are compared. If all values are equal, returns that value with
        /// uniform true. At the first mismatch, returns the differing value with uniform false.
        /// With no non-empty cells, returns null with uniform true.
        /// </summary>
        internal override object GetCellValue(CellProperty p, out bool uniform) {
            object result = null;
            bool first = true;
            uniform = true;
            foreach (Cell cell in GetNonEmptyCells()) {
                object value = cell.GetCellValue(p);
                if (!first) {
                    if (!object.Equals(value, result)) {
                        uniform = false;
                        return value;
                    }
                }
                else
                    first = false;
                result = value;
            }
            return result;
        }

        internal override IEnumerable<Cell> GetNonEmptyCells() {
            foreach (Cell c in GetEnumerator()) {
                yield return c;
            }
        }

        internal override bool Contains(CellAddress cellAddress) {
            return _address.Contains(cellAddress);
        }

        internal override void SetStyleNoUndo(CellStyle s) {
            foreach (Cell c in GetAllCells()) {
                c.SetStyle(s);
            }
        }

        /// <summary>
        /// Moves in row-major order and wraps around. In a range from (2,2) to (3,3), Forward from
        /// (2,3) goes to (3,2), and from BottomRight back to TopLeft. Backward mirrors this,
        /// stepping to the last column of the previous row or from TopLeft to BottomRight. Cells
        /// are compared by reference.
        /// </summary>
        internal override Cell GetNextCell(Cell cell, CellNavigationDirection direction) {
            switch (direction) {
                case CellNavigationDirection.Forward:
                    if (cell == BottomRight)
                        return TopLeft;
                    if (cell.Column.Index == BottomRight.Column.Index)
                        return Worksheet[cell.Row.Index + 1, TopLeft.Column.Index];
                    return Worksheet[cell.Row.Index, cell.Column.Index + 1];
                case CellNavigationDirection.Backward:
                    if (cell == TopLeft)
                        return BottomRight;
                    if (cell.Column.Index == _address.TopLeft.Column)
                        return Worksheet[cell.Row.Index - 1, BottomRight.Column.Index];
                    return Worksheet[cell.Row.Index, cell.Column.Index - 1];
                default:
                    throw new NotSupportedException();
            }
        }

        internal override Range GetColumnRange(int index)
        {
            Range result;
            if (RowSpan == 1) {
                result = new SingleCellRange(TopLeft);
            } else {
                // Builds a range covering the column index places right of TopLeft, from the top
                // row to the bottom row.
                result = new MultiCellsRange(Worksheet, new RangeAddress(TopLeft.Address + new CellRelativeAddress(0, index), BottomLeft.Address + new CellRelativeAddress(0, index)));
            }
            return result;
        }

        private IEnumerable<Cell> GetBorderCells(BorderType borderType) {
            switch (borderType) {
                case BorderType.LeftEdge:
                    return GetLeftCells();
                case BorderType.TopEdge:
                    return GetTopCells();
                case BorderType.RightEdge:
                    return GetRightCells();
                case BorderType.BottomEdge:
                    return GetBottomCells();
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// borderType is tested as flags, so several edges can be set in one call. Edge flags set
        /// that side on each cell along the matching edge.
        /// </summary>
        internal override void SetBorderNoUndo(Border border, BorderType borderType) {
            if ((borderType & BorderType.LeftEdge) != 0) {
                foreach (Cell cell in GetLeftCells()) {
                    cell.SetBorder(border, BorderType.LeftEdge);
                }
            }
            if ((borderType & BorderType.TopEdge) != 0) {
                foreach (Cell cell in GetTopCells()) {
                    cell.SetBorder(border, BorderType.TopEdge);
                }
            }
            if ((borderType & BorderType.RightEdge) != 0) {
                foreach (Cell cell in GetRightCells()) {
                    cell.SetBorder(border, BorderType.RightEdge);
                }
            }
            if ((borderType & BorderType.BottomEdge) != 0) {
                foreach (Cell cell in GetBottomCells()) {
                    cell.SetBorder(border, BorderType.BottomEdge);
                }
            }
            // Inside horizontal sets top borders except on the first row, and bottom borders
            // except where a cell reaches the last row. The check uses the cell's RowSpan: in rows
            // 1 to 3, a cell at row 2 with RowSpan 2 reaches 2 + 2 = 1 + 3, so it gets no bottom
            // border.
            if ((borderType & BorderType.InsideHorizontal) != 0) {
                foreach (Cell cell in GetAllCells()) {
                    if (cell.Row.Index != Row) {
                        cell.SetBorder(border, BorderType.TopEdge);
                    }
                    if (cell.Row.Index + cell.RowSpan != Row + RowSpan) {
                        cell.SetBorder(border, BorderType.BottomEdge);
                    }
                }
            }
            // Same rule across columns, using the cell's ColumnSpan to detect cells that reach the
            // right edge.
            if ((borderType & BorderType.InsideVertical) != 0) {
                foreach (Cell cell in GetAllCells()) {
                    if (cell.Column.Index != Column) {
                        cell.SetBorder(border, BorderType.LeftEdge);
                    }
                    if (cell.Column.Index + cell.ColumnSpan != Column + ColumnSpan) {
                        cell.SetBorder(border, BorderType.RightEdge);
                    }
                }
            }
        }

        /// <summary>
        /// With several columns, returns the row index places below the top row, from the left
        /// column to the right column; a single-column range returns its TopLeft cell.
        /// </summary>
        internal override Range GetRowRange(int index) {
            if (ColumnSpan == 1) {
                return new SingleCellRange(TopLeft);
            }
            return new MultiCellsRange(Worksheet, new RangeAddress(TopLeft.Address + new CellRelativeAddress(index, 0), TopRight.Address + new CellRelativeAddress(index, 0)));
        }

        internal override Range Offseted(CellRelativeAddress address) {
            // Uses the Cell plus relative-address operator on both corners; the cell-based
            // constructor then readjusts for spans.
            return new MultiCellsRange(TopLeft + address, BottomRight + address);
        }

        /// <summary>
        /// The worksheet is fixed at construction; every cell lookup and size test goes through it.
        /// </summary>
        private readonly Worksheet _worksheet;

        /// <summary>
        /// Changed only by the constructors and adjustForSpans, so after construction it holds the
        /// span-adjusted rectangle.
        /// </summary>
        private RangeAddress _address;
    }
}
