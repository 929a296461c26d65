namespace Office.Spreadsheet {
    using System;
    using System.Xml;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Office.Core;
    using Office.Core.Serialization;
    using Office.Drawing.Internals;
    using Office.Spreadsheet.Office2003;

    /// <summary>
    ///     A row owns the cells of a worksheet.
    /// </summary>
    public class Row: Dimension {
        #region PublicConstants

        /// <summary>
        /// 1048575 is the (zero based) <see cref="Index"/> of the last row in a worksheet
        /// </summary>
        internal const int MaxIndex = 1048575;
        /// <summary>
        ///     1048576 is the amount of <see cref="Row"/>s in a <see cref="Worksheet"/>.
        /// </summary>
        internal const int MaxSpan = MaxIndex + 1;

        #endregion

        #region Fields

        private double? _height;
        private double? _actualHeight;
        private bool _ph;
        private bool thickTop;
        private bool thickBot;
        private bool _hidden;
        private bool _customHeight;

        /// <summary>
        /// Seed for ActualHeight's Aggregate: the fitted height is the largest DesiredHeight among
        /// the cells, never less than the worksheet default. Example: default 20, cells wanting 15
        /// and 32 give 32.
        /// </summary>
        private static Func<double, Cell, double> maxDesiredHeight = (double dd, Cell c) => {
            return Math.Max(dd, c.DesiredHeight);
        };

        #endregion

        #region Non Public Functions

        /// <summary>
        /// Allow JIT Access from different Dimension Implementation
        /// </summary>
        /// <param name="ws"></param>
        internal Row(Worksheet ws)
            : base(ws) {
        }

        /// <summary>
        /// Get a cell in a given column.
        /// </summary>
        /// <param name="i">
        /// The column index.
        /// </param>
        /// <returns>
        /// The requested cell.
        /// </returns>
        internal Cell this[int i] {
            // The cell is looked up through the worksheet by row and column, not from this row's
            // own cell map.
            get { return this.Worksheet[this.Index,i]; }
        }
        /// <summary>
        /// Gets the offset of the row.
        /// </summary>
        internal override double Offset { 
            get { return this.Worksheet.Rows.GetOffset(this.Index); } 
        }

        /// <summary>
        /// Gets or sets the maximum valid offset index.
        /// </summary>
        internal override int MaxValidOffsetIndex {
            get { return this.Worksheet.Rows.MaxValidOffsetIndex; }
            set { this.Worksheet.Rows.MaxValidOffsetIndex = value; }
        }

        /// <summary>
        /// Add an offset to the row.
        /// </summary>
        /// <param name="This">
        /// The row to be offsetted.
        /// </param>
        /// <param name="offset">
        /// The number of rows to offset.
        /// </param>
        /// <returns>
        /// The offseted row.
        /// </returns>
        public static Row operator +(Row This, int offset) {
            // Indexes the worksheet's row collection; a negative offset that goes below row 0
            // gives an index below zero.
            return This.Worksheet.Rows[This.Index + offset];
        }

        #endregion

        /// <summary>
        /// Gets the length of the row.
        /// </summary>
        public override double Length {
            get {
                return this.ActualHeight;
            }
        }

        /// <summary>
        /// Determines if the row is empty.
        /// </summary>
        internal override bool IsEmpty {
            get {
                // A row with only a style, hidden flag or outline level still counts as empty
                // here; IsCustom is what keeps such rows when saving.
                return this.Count == 0 && !this._height.HasValue;
            }
        }

        public override string Label {
            get {
                // Labels are one-based: index 0 shows as "1".
                return (this.Index + 1).ToString();
            }
        }

        /// <summary>
        ///     Gets or sets the height of the row.
        /// </summary>
        /// <remarks>
        ///     <para>
        ///         If you wish to enable automatic height for this row again, use the 
        ///         <see cref="AutoFit"/> method.
        ///     </para>
        /// </remarks>
        public double? Height {
            get {
                return this._height;
            }
            set {
                // Setting the same value does nothing, so it does not create an undo unit or mark
                // the height as custom.
                if (value == this._height) return;

                RowHeightUndoUnitContainer undoUnit = null;
                if (this.Worksheet.Workbook.UndoEnabled) {
                    undoUnit = new RowHeightUndoUnitContainer(this);
                    // The undo unit is built before any field changes so it captures the old
                    // height; if undo is disabled a null unit is passed and no undo is recorded.
                    undoUnit.Add(new RowHeightUndoUnit(this));
                }
                using (this.Worksheet.CreateUndoScope(undoUnit)) {
                    // Any explicit assignment, null included, marks the height as custom; AutoFit
                    // clears the flag after setting null.
                    this.CustomHeight = true;

                    if (value.HasValue) {
                        double val = value.Value;
                        // Negative heights are clamped to 0, so the stored height is never
                        // negative.
                        if (val < 0) value = 0;
                    }

                    this._height = value;
                    // The cached fitted height is dropped so the next read of ActualHeight
                    // measures the cells again.
                    this._actualHeight = null;
                    // Offsets from this row onward are out of date once the height changes, so
                    // they are cut back to this index.
                    this.Worksheet.Rows.TruncateOffsets(this.Index, this.ActualHeight);
                    this.NotifyPropertyChanged("Height");
                    this.NotifyPropertyChanged("ActualHeight");

                    this.Worksheet.Rows.RaiseLayoutChanged();
                }
            }
        }

        /// <summary>
        ///     Automatically resizes the row according to its contents.
        /// </summary>
        public void AutoFit() {
            using (this.Workbook.CreateUndoScope(StringTable.Anchor)) {
                // Setting null goes through the Height setter for undo, and that setter sets
                // CustomHeight to true; the next line has to clear it again.
                this.Height = null;
                this.CustomHeight = false;
                this._actualHeight = null;
                this.Worksheet.Rows.TruncateOffsets(this.Index, this.ActualHeight);
                this.NotifyPropertyChanged("Height");
                this.NotifyPropertyChanged("ActualHeight");

                this.Worksheet.Rows.RaiseLayoutChanged();
            }
        }

        ///<summary>
        ///     Actual height.
        ///</summary>
        public double ActualHeight {
            get {

                // A hidden row takes no space, whether its height is fixed or fitted.
                if (!this.IsVisible) return 0;
                if (this._height.HasValue) return this._height.Value;

                if (!this._actualHeight.HasValue) {
                    // The result is cached until the height is invalidated. A row with no
                    // non-empty cells gets DefaultRowHeight.
                    this._actualHeight = this.GetNonEmptyCells().Aggregate(this.Worksheet.DefaultRowHeight, maxDesiredHeight);
                    // The height has only just been worked out, so offsets after this row are
                    // truncated to pick it up. The nested ActualHeight read returns the cached
                    // value without recursing.
                    this.Worksheet.Rows.TruncateOffsets(this.Index, this.ActualHeight);
                }

                return this._actualHeight.Value;
            }
        }

        /// <summary>
        /// Parses Xml representation of the row.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="previousIndex">
        /// Index of the previous row.
        /// </param>
        /// <param name="c">
        /// The XML context.
        /// </param>
        internal void ReadXml(ReadContext context, int previousIndex, ReadContext c) {
            c.PassAttributes();

            int previousIndexX = -1;

            // Reads every consecutive "c" element; each cell passes the last column index on, so a
            // cell with no explicit reference takes the next column.
            while (c.ReaderLocalName == "c") {
                Cell cel = Cell.CreateCellWithRow(this);

                cel.ReadXml(c, previousIndexX);

                previousIndexX = cel.Column.Index;

                // Dictionary.Add throws if two cells in the file have the same column.
                this._cells.Add(cel.Column.Index, cel);
            }

            c.Dispose();
        }

        /// <summary>
        /// Adds a cell to this row.
        /// </summary>
        /// <param name="cell">
        /// The cell.
        /// </param>
        public void Add(Cell cell) {
            // A cell spanning several columns is stored under each column index it covers; Add
            // throws if any of those columns is already taken.
            foreach (Column column in cell.GetRange().GetColumns()) {
                this._cells.Add(column.Index, cell);
            }
        }

        /// <summary>
        /// Removes a cell from the row.
        /// </summary>
        /// <param name="cell">
        /// The cel.
        /// </param>
        public void Remove(Cell cell) {
            foreach (Column column in cell.GetRange().GetColumns()) {
                this._cells.Remove(column.Index);
            }
        }

        /// <summary>
        /// Gets a sequence of addresses to cels within this <see cref="Row"/>.
        /// </summary>
        internal IEnumerable<CellAddress> GetCellAddresses() {
            List<int> columns = new List<int>();
            foreach (int col in this._cells.Keys) columns.Add(col);
            // Sorted so cells are written in ascending column order, whatever order the dictionary
            // keys come in.
            columns.Sort();
            foreach (int column in columns) {
                yield return new CellAddress(this.Index, column);
            }
        }

        /// <summary>
        ///     Is this row custom, or is this row using the global default?
        /// </summary>
        internal bool IsCustom {
            get {
                return this._height != null
                    || this._hidden
                    || this.StyleRecord != null
                    || this.Collapsed 
                    || this.thickBot
                    || this.thickTop
                    || this.OutlineLevel > 0;
            }
        }

        /// <summary>
        ///     OfficeXML-Serializes the row.
        /// </summary>
        internal void WriteXml(WriteContext context) {
            // Only write rows if there are non-null cells in them
            if (!this._cells.Values.Any((Cell c) => {
                // The Row check skips entries that belong to a merged cell owned by another row,
                // so those do not count as content of this row.
                return !c.IsEmpty && c.Row == this;
            }) && !this.IsCustom) {
                return;
            }

            using (WriteContext x = context.Write("row")) {
                x.SetString("r", this.Label);

                // With no non-empty cells the bounds stay at MaxValue/MinValue; the increments
                // below would overflow, so spans is only written when at least one cell was seen.
                int minSpan = Int32.MaxValue;
                int maxSpan = Int32.MinValue;
                bool empty = true;
                foreach (Cell cell in this.GetNonEmptyCells()) {
                    minSpan = Math.Min(minSpan, cell.Column.Index);
                    // The last column a cell covers is its index plus its span minus 1. Example: a
                    // cell at column 2 spanning 3 columns ends at column 4, written as 3:5.
                    maxSpan = Math.Max(maxSpan, cell.Column.Index + cell.ColumnSpan - 1);
                    empty = false;
                }
                // Spans in the file are one-based, so both bounds are shifted by one.
                minSpan++;
                maxSpan++;

                if (!empty) {
                    x.SetString("spans", minSpan + ":" + maxSpan);
                }

                if (this.StyleRecord != null) {
                    x.SetInteger("s", this.StyleRecord.Id);
                }

                if (this._height != null) {
                    // Written only when the height is fixed; it is converted from pixels to
                    // points, the unit the file uses.
                    x.SetDouble("ht", PointsToPixelConverter.ToPoint(this._height.Value));
                }
                // A fixed height always counts as custom in the file, even when the flag itself is
                // false.
                x.SetOptionalBoolean("customHeight", this.CustomHeight || this._height != null, false);
                x.SetOptionalBoolean("hidden", this.IsHidden, false);
                x.SetOptionalInteger("outlineLevel", this.OutlineLevel, 0);
                x.SetOptionalBoolean("collapsed", this.Collapsed, false);
                x.SetOptionalBoolean("thickBot", this.thickBot, false);
                x.SetOptionalBoolean("thickTop", this.thickTop, false);

                x.SetOptionalBoolean("ph", this._ph, false);

                foreach (CellAddress address in this.GetCellAddresses()) {
                    // For a multi-column cell each covered column is written through the same Cell
                    // object, given the address being written.
                    this._cells[address.Column].WriteXml(x, address);
                }
            }
        }

        /// <summary>
        ///     Gets or sets whether the contents of this row should display Asian phonetic text.
        /// </summary>
        public bool ShowPhonetic {
            get { return this._ph; }
            set {
                this._ph = value;
                this.NotifyPropertyChanged("ShowPhonetic");
            }
        }

        /// <summary>
        ///     Gets or sets whether a thicker border should be drawn along the top of the row.
        /// </summary>
        public bool ThickTop {
            get { return this.thickTop; }
            set { 
                this.thickTop = value; 
            }
        }

        /// <summary>
        ///     Gets or sets whether a thicker border should be drawn along the bottom of the row.
        /// </summary>
        public bool ThickBottom {
            get { return this.thickBot; }
            set { 
                this.thickBot = value;
            }
        }

        /// <summary>
        ///     Gets or sets whether this row is hidden.
        /// </summary>
        internal override bool IsHidden {
            get { return this._hidden; }
            set {
                if (this._hidden == value) return;
                this._hidden = value;
                // ActualHeight drops to 0 when hidden, so the offsets after this row change.
                this.Worksheet.Rows.TruncateOffsets(this.Index, this.ActualHeight);
                this.NotifyPropertyChanged("IsVisible");
                this.NotifyPropertyChanged("ActualHeight");
                this.Worksheet.Rows.RaiseLayoutChanged();
            }
        }

        internal void RemoveAt(int index) {
            this._cells.Remove(index);
        }

        internal override bool GetIsSelected() {
            if(this.Worksheet.Selection == null) return false;
            // A row counts as selected when the current selection overlaps the whole row at any
            // point.
            return Office.Spreadsheet.Range.Intersects(this.Worksheet.Selection, new FullRowRange(this));
        }

        /// <summary>
        ///     Gets the address of the row.
        /// </summary>
        public CellAddress Address {
            get { return new CellAddress(this.Index, 0); }
        }

        internal void InvalidateHeight() {
            // Only fitted rows are recomputed; a fixed height does not depend on the cell
            // contents.
            if (!this._height.HasValue) {	
                this._actualHeight = null;
                this.Worksheet.Rows.TruncateOffsets(this.Index, this.ActualHeight);
                this.NotifyPropertyChanged("Height");		
                this.NotifyPropertyChanged("ActualHeight");	
                this.Worksheet.Rows.RaiseLayoutChanged();
            }
        }

        internal override string LengthSrid {
            get { return StringTable.RowHeight; }
        }

        internal override Dimension GetOffseted(CellRelativeAddress address) {
            return this.Worksheet.Rows[this.Index + address.Row];
        }

        /// <summary>
        /// Gets the previous row. 
        /// </summary>
        internal override Dimension GetPrevious() {
            // For row 0 this asks the collection for index -1.
            return this.Worksheet.Rows[Index - 1];
        }

        /// <summary>
        /// Gets or sets if the row heights are custom.
        /// </summary>
        internal bool CustomHeight {
            get { return this._customHeight; }
            set {
                if (this._customHeight == value) return;
                // The undo action is recorded before the field changes and restores the other
                // value through this same setter.
                this.Workbook.AddUndoAction(value, v => {
                    this.CustomHeight = v;
                });
                this._customHeight = value;
            }
        }


        #region spreadsheet

        internal void ReadXml2003(ReadContext cTable, int availableRowIndex) {
            using (ReadContext rTable = cTable.Read("Row")) {
                // The 2003 Index attribute is one-based; without it the row comes straight after
                // the last row, so availableRowIndex + 1 converted to zero-based is
                // availableRowIndex.
                this.Index = rTable.GetOptionalInteger(rTable.Namespace + "Index", availableRowIndex + 1) - 1;

                this._height = rTable.GetOptionalDouble(rTable.Namespace + "Height");
                // The height in the file is in points and is kept in pixels.
                if (this._height.HasValue) this._height = new double?(PointsToPixelConverter.ToPixel(this._height.Value));
                this._hidden = rTable.GetOptionalBoolean(rTable.Namespace + "Hidden", false);

                string styleId = rTable.GetOptionalString(rTable.Namespace + "StyleID");
                if (styleId != null) {
                    this._styleRecord = rTable.GetData<StyleLookup>()[styleId];
                }

                int previousIndex = 0;
                while (rTable.ReaderLocalName == "Cell") {
                    Cell cel = Cell.CreateCellWithRow(this);
                    int span = cel.ReadXmlSpreadsheet(rTable, previousIndex);

                    this._cells.Add(cel.Column.Index, cel);
                    // The next cell with no explicit index starts after the columns this cell
                    // spans.
                    previousIndex = cel.Column.Index + span;
                }
            }
        }

        /// <summary>
        /// Helper class for ReadXmlComponents
        /// </summary>
        internal class RowAttributes {
            /// <summary>
            /// The <see cref="Row"/>.Index.
            /// </summary>
            public int Index;
            private double? _height;
            private bool _customHeight;
            private bool _hidden;
            private byte _outlineLevel;
            private bool _collapsed;
            private bool _thickBot;
            private bool _thickTop;
            private bool _ph;
            private StyleRecord _styleRecord;

            /// <summary>
            /// Reads <see cref="Row"/>-Attributes from the Xml stream.
            /// </summary>
            /// <param name="context">
            /// The read context.
            /// </param>
            /// <param name="previousIndex">
            /// Index of the previous <see cref="Row"/>.
            /// </param>
            /// <param name="Worksheet">
            /// The <see cref="Worksheet"/> holding the <see cref="Row"/>.
            /// </param>
            /// <returns>
            /// The read context.
            /// </returns>
            public ReadContext ReadAttribute(ReadContext context, int previousIndex, Worksheet Worksheet) { // context does not have to be disposed, only the concrete value
                // The returned context is left open: the caller reads the cells from it and then
                // disposes it, as Row.ReadXml does.
                ReadContext c = context.Read("row");

                int? attIndex = c.GetOptionalInteger("r");
                if (attIndex != null) {
                    this.Index = attIndex.Value - 1;
                } else {
                    // With no r attribute the row follows the previous one.
                    this.Index = previousIndex + 1;
                }

                string att = c.GetOptionalString("ht");
                if (att != null) {
                    // Parsed with the invariant culture, so a decimal point reads the same on any
                    // system locale; the height is converted from points to pixels.
                    this._height = new double?(PointsToPixelConverter.ToPixel(Double.Parse(att, CultureInfo.InvariantCulture)));
                }

                this._customHeight = c.GetOptionalBoolean("customHeight", false);

                att = c.GetOptionalString("s");
                if (att != null) {
                    this._styleRecord = Worksheet.Workbook.StyleSheet.StyleRecords[Int32.Parse(att)];
                }
                this._hidden = c.GetOptionalBoolean("hidden", false);
                // The outline level is cast to byte without a range check.
                this._outlineLevel = (byte)c.GetOptionalInteger("outlineLevel", 0);
                this._collapsed = c.GetOptionalBoolean("collapsed", false);

                this._thickBot = c.GetOptionalBoolean("thickBot", false);
                this._thickTop = c.GetOptionalBoolean("thickTop", false);

                this._ph = c.GetOptionalBoolean("ph", false);

                return c;
            }

            /// <summary>
            /// Applies the attributes onto a <see cref="Row"/>.
            /// </summary>
            /// <param name="r">
            /// The <see cref="Row"/>.
            /// </param>
            /// <param name="groupBuilder">The builder applying the outline level.</param>
            public void Apply(Row r, GroupBuilderStack groupBuilder) {
                // Fields are assigned directly so loading does not create undo units or
                // notifications; only CustomHeight goes through its setter.
                r._height = this._height;
                r.CustomHeight = this._customHeight;
                r._hidden = this._hidden;

                // The outline level and collapsed flag go through the group builder, not straight
                // onto the row.
                groupBuilder.ApplyOutlineLevel(r, this._outlineLevel, this._collapsed);

                r.thickBot = this._thickBot;
                r.thickTop = this._thickTop;

                r._ph = this._ph;

                if (this.StyleRecord != null) r.SetStyleRecordSafe(this.StyleRecord);
            }

            /// <summary>
            /// Gets the <see cref="StyleRecord"/> of the <see cref="RowAttributes"/>.
            /// </summary>
            public StyleRecord StyleRecord {
                get { return this._styleRecord; }
            }
        }
        #endregion
    }
}
