/*
 * Models one worksheet column: its width, hidden state, style, outline level and the cells it
 * holds, keyed by row index. Width is stored as a character count and turned into pixels on
 * demand, with the result cached. Changing the width through CharacterWidth or Width clears that
 * cache and calls RaiseWidthChange. RaiseWidthChange notifies listeners, passes this index and the
 * new ActualWidth to the worksheet's TruncateOffsets, and raises a layout change. ReadAttributes
 * and WriteAttributes move the same attributes to and from the XML column record, and IsCustom and
 * IsEmpty decide whether the column carries anything beyond the defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office.Core.Serialization;
using Office.Core;
using Office.Drawing.Internals;

namespace Office.Spreadsheet
{
    /// <summary>Describes a column in a worksheet.</summary>
    public class Column : Dimension, IOfficeXmlSerializable
    {
		internal Column(Worksheet ws, int i) : base(ws)
		{
			this.Index = i;
		}

		internal override double Offset
		{
			get { return this.Worksheet.Columns.GetOffset(this.Index); }
		}
		
		/// <summary>
		/// Two columns match when both character widths are null or both are equal, and their
		/// outline level, collapsed flag and style record compare equal; hidden state and cells are
		/// not compared.
		/// </summary>
		internal bool IsEquivalent(Column other)
		{
			if (this.CharacterWidth != null)
			{
				if (other.CharacterWidth == null)
					return false;

				if (this.CharacterWidth != other.CharacterWidth)
					return false;
			}
			else
			{
				if (other.CharacterWidth != null)
					return false;
			}

			if (this.OutlineLevel != other.OutlineLevel)
				return false;

			if (this.Collapsed != other.Collapsed)
				return false;

			if (this.StyleRecord != other.StyleRecord)
				return false;

			return true;
		}

        internal const int MaxIndex = 16383;
        internal const int MaxSpan = 1;

		#region Worksheet Access

        internal override int MaxValidOffsetIndex
        {
            get
            {
                return this.Worksheet.Columns.MaxValidOffsetIndex;
            }
            set
            {
                this.Worksheet.Columns.MaxValidOffsetIndex = value;
            }
        }

        /// <summary>
        /// i is a row index, so this returns the worksheet cell at row i in this column, not a
        /// position within _cells.
        /// </summary>
        internal Cell this[int i]
        {
            get { return this.Worksheet[i, this.Index]; }
        }
		#endregion

		bool _hidden;

        internal override bool IsHidden
        {
            get { return this._hidden; }
            set
            {
                // Returning early on an unchanged value skips the offset update and every
                // notification.
                if (this._hidden == value) return;

                this._hidden = value;

                this.Worksheet.Columns.TruncateOffsets(this.Index, this.ActualWidth);

                this.NotifyPropertyChanged("IsVisible");
                this.NotifyPropertyChanged("ActualWidth");
                this.Worksheet.Columns.RaiseLayoutChanged();
            }
        }

        internal override Dimension GetOffseted(CellRelativeAddress address)
        {
            return this.Worksheet.Columns[this.Index + address.Column];
        }

        /// <summary>
        /// Looks up the column offset positions away in the same worksheet; for example, column 3 +
        /// 2 gives Columns[5]. Any range checking is left to the Columns indexer.
        /// </summary>
        public static Column operator +(Column This, int offset)
        {
            return This.Worksheet.Columns[This.Index + offset];
        }

        internal override bool IsEmpty
        {
            // A column counts as empty only when Count is zero and none of the IsCustom conditions
            // hold: no custom width, no style, no outline level and not collapsed.
            get { return this.Count == 0 && !IsCustom; }
        }

        public override double Length
        {
            get { return this.ActualWidth; }
        }

        public override string Label
        {
            get { return ColumnConverter.IndexToName(this.Index); }
        }

        #region ReadXml
        /// <summary>
        /// <para>The minimum column index to which this description applies</para>
        /// </summary>
        public int Minimum { get; set; }

        /// <summary>
        /// <para>The maximum column index to which this description applies</para>
        /// </summary>
        public int Maximum { get; set; }

        /// <summary>
        /// The stored width is divided by 20 before the pixel conversion, so 1440 becomes 72
        /// points. Assigning Width then converts the pixels back into a character width.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read("todo"))
            {
                this.Minimum = c.GetInteger("min");
                this.Maximum = c.GetInteger("max");
                double points = c.GetDouble("width");
                this.Width = PointsToPixelConverter.ToPixel(points / 20.0);
            }
        }
        #endregion

        /// <summary>
        /// Defaults to 8 when no width is set. Otherwise it takes the floor of the width minus a
        /// half, so 10.7 gives 10 and 10.4 gives 9.
        /// </summary>
        internal double ActualCharacterWidth
        {
            get
            {
                double? cw = this.CharacterWidth;
                if (cw == null) return 8;

                return Math.Floor(this.CharacterWidth.Value - .5);
            }
        }

        internal double? CharacterWidth
        {
            get { return this._characterWidth; }
            set
            {
                if (value == this._characterWidth) return;

                // The undo unit is created before the field changes, and the cache reset and the
                // notifications all run inside that undo scope.
                using (this.Worksheet.CreateUndoScope(new ColumnWidthUndoUnit(this)))
                {
                    this._characterWidth = value;
                    this.WidthResultCache = null;

                    this.RaiseWidthChange();
                }
            }
        }

        /// <summary>
        /// Pixel width computed from CharacterWidth. Null means it has not been computed yet, so it
        /// must be reset whenever _characterWidth changes.
        /// </summary>
        double? WidthResultCache;

        /// <summary>
        /// the precalculated pixel width of the column. 
        /// width is null if the IsCustomWidth is false
        /// </summary>
        /// <remarks>Custom column widths is more of a hint, than an enforcible property.
        /// it means that if the alignment of a cell is general, horizontal wrapping is on
        /// and it has numeric text that is too large to fit in the cell, the cell will expand
        /// into the next column</remarks>
        public double? Width
        {
            get
            {
                double? characterWidth = this.CharacterWidth;
                if (characterWidth == null)
                    return null;

                if (this.WidthResultCache == null)
                {
                    // Computed only on first read after a width change, using the worksheet's
                    // character-to-pixel conversion.
                    this.WidthResultCache = this.Worksheet.CharacterWidthToPixelWidth(this.CharacterWidth.Value);
                }

                return this.WidthResultCache.Value;
            }
            set
            {
                if (value != null)
                {
                    var d = value.Value;

                    // Negative pixel widths are clamped to zero before conversion.
                    if (d < 0) value = 0;
                }

                // Pixels are turned into characters by dividing by the workbook's maximum digit
                // width; for example, 70 px with a digit width of 7 gives 10 characters. A null
                // value clears the width, so the column falls back to the default.
                this.CharacterWidth = (value != null) ? (value.GetValueOrDefault() / this.Worksheet.Workbook.MaximumDigitWidth) : (double?)null;

                this.WidthResultCache = null;

                this.RaiseWidthChange();
            }
        }

        /// <summary>
        /// the pixel width actually used by the column (e.g.doesnt consider text breaking or anything).
        /// includes the marginwidth.
        /// </summary>
        /// <remarks>
        /// because of rounding errors this may be off by a few pixels.
        /// </remarks>
        public double ActualWidth
        {
            get
            {
                // A column that is not visible takes no space, whatever width it stores.
                if (!this.IsVisible) return 0;

                double? width = this.Width;

                // A column without its own width uses the worksheet default.
                return (width == null) ? this.Worksheet.DefaultColumnWidth : width.Value;
            }
        }

        internal void RaiseWidthChange()
        {
            this.NotifyPropertyChanged("Width");
            this.NotifyPropertyChanged("ActualWidth");

            // ActualWidth is read here, so the offset update sees both the current width and the
            // current visibility.
            this.Worksheet.Columns.TruncateOffsets(this.Index, this.ActualWidth);
            this.Worksheet.Columns.RaiseLayoutChanged();
        }
        
        bool customWidth
        {
            get
            {
                // A width counts as custom only when it is set and differs from the worksheet's
                // default character width; a width set exactly to the default does not count.
                return (this._characterWidth != null) && !this._characterWidth.Equals(this.Worksheet.DefaultCharacterWidth);
            }
        }

        double? _characterWidth;

        /// <summary>
        /// Fields are written directly rather than through the properties, so loading creates no
        /// undo unit. Outline level and the collapsed flag are handed to the group builder stack
        /// instead of being stored here.
        /// </summary>
        internal void ReadAttributes(ReadContext context, GroupBuilderStack stack)
		{
            //the width is calculated using the max digit width (0->9) from the starting font
            this._characterWidth = context.GetOptionalDouble("width");
            this.WidthResultCache = null;

            this._hidden = context.GetOptionalBoolean("hidden", false);//default false

            string styleId = context.GetOptionalString("style");
            if (styleId != null)
            {
                // The style attribute is a numeric index into the workbook's style records;
                // int.Parse throws on text that is not a number.
                this._styleRecord = this.Worksheet.Workbook.StyleSheet.StyleRecords[int.Parse(styleId)];
            }

            byte outlineLevel = (byte)context.GetOptionalInteger("outlineLevel", 0);
            bool collapsed = context.GetOptionalBoolean("collapsed", false);

            stack.ApplyOutlineLevel(this, outlineLevel, collapsed);

            // The width change is raised only when a width was read, so columns without one leave
            // offsets and layout as they were.
            if (this._characterWidth != null)
                this.RaiseWidthChange();
		}

		/// <summary>
		/// Cells are keyed by their row index, which is why Remove and RemoveAt look them up by
		/// row.
		/// </summary>
		public void Add(Cell cell)
		{
			_cells.Add(cell.Row.Index, cell);
		}

		public void Remove(Cell cell)
		{
			_cells.Remove(cell.Row.Index);
		}

		internal void RemoveAt(int index)
		{
			_cells.Remove(index);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			throw new NotSupportedException();
		}

        internal void WriteAttributes(WriteContext context)
        {
            double? width;
			// A styled column with no CharacterWidth of its own is written with a width of
			// 8 characters.
			if(this.StyleRecord != null && this.CharacterWidth == null)
				width = 8;//this value is equal to Excel's default character width
            else
                width = this.CharacterWidth;

            // When any width is written, customWidth is also written as true, including the
            // fallback width of 8 for styled columns.
            if (width != null) context.SetDouble("width", width.Value);

			if(this.StyleRecord != null)
			{
				context.SetInteger("style", this.StyleRecord.Id);
			}

			// Hidden, collapsed and outlineLevel are left out when they equal their defaults.
			context.SetOptionalBoolean("hidden", this._hidden, false);

            if (width != null)
            {
                context.SetBoolean("customWidth", true);
            }

            context.SetOptionalBoolean("collapsed", this.Collapsed, false);
            context.SetOptionalInteger("outlineLevel", this.OutlineLevel, 0);
        }


        internal bool IsCustom
        {
            get { return this.customWidth || (this.StyleRecord != null) || (this.OutlineLevel > 0) || this.Collapsed; }
        }
		#region Selection

		internal override bool GetIsSelected()
		{
			// With no selection the column is not selected. Otherwise it is selected when the
			// selection intersects the whole-column range.
			if(Worksheet.Selection == null) return false;

			return Range.Intersects(Worksheet.Selection, new FullColumnRange(this));
		}

		#endregion

		public CellAddress Address
		{
			get { return new CellAddress(0, Index); }
		}

		public void AutoFit()
		{
			if(_cells.Count == 0) return;

			// Volatile cells and cells with no value are skipped. For example, desired widths of
			// 40 and 65 set Width to 65 pixels. NaN marks the case where no cell qualifies, and
			// the width is then left unchanged.
			double max = GetNonEmptyCells().Where(c => !c.IsVolatile && (c.Value != null)).Select(c => c.DesiredWidth).Max(double.NaN);
			if(double.IsNaN(max)) return;

			Width = max;
		}

		internal override string LengthSrid
		{
			get { return StringTable.ColumnWidth; }
		}

		internal override Dimension GetPrevious()
		{
			return this.Worksheet.Columns[this.Index - 1];
		}
    }
}
