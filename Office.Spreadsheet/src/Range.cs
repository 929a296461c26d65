/*
 * Implements the shared behaviour of spreadsheet ranges. Subclasses supply geometry, cell
 * enumeration and per-property reads and writes, and this base adds undo, change notification,
 * event filtering, intersection, union, auto-sum, filtering and sorting on top. Most public
 * mutators open an undo scope on the worksheet or workbook and then call a NoUndo counterpart, so
 * subclasses override only the NoUndo half. Formatting properties read through GetCellValue, which
 * reports whether all cells agree, and return null when they differ. Cell events are filtered: the
 * range subscribes to worksheet-wide events and passes on only those for cells it contains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Office.Core;
using Office.Spreadsheet.Expressions;
using FontWeight=System.Windows.FontWeight;
using FontStyle=System.Windows.FontStyle;
using HorizontalAlignment=System.Windows.HorizontalAlignment;
using VerticalAlignment=System.Windows.VerticalAlignment;
namespace Office.Spreadsheet
{
	public abstract class Range : Extensibility.IRange, INotifyPropertyChanged, IArray, IEnumerable<object>, Expressions.ICellEnumerator
	{
		#region Events

		/// <summary>
		/// Created on the first add. At that moment one lambda is registered with the worksheet
		/// through AddWeakCellAdded, and that lambda fans out to every handler in this list. Later
		/// adds only append, and remove only takes entries out of the list, so the worksheet
		/// registration stays in place when the list empties.
		/// </summary>
		private List<EventHandler<CellEventArgs>> cellAddedHandlers;
		internal event EventHandler<CellEventArgs> CellAdded
		{
			add
			{
				if (cellAddedHandlers == null)
				{
					cellAddedHandlers = new List<EventHandler<CellEventArgs>>();
					Worksheet.AddWeakCellAdded(
						(sender, args) =>
						               	{
						               		// The worksheet raises this for added cells anywhere
						               		// on the sheet, so cells outside this range are
						               		// dropped here before any handler sees them.
						               		if (!Contains(args.Cell))
						               			return;
											foreach (EventHandler<CellEventArgs> eventHandler in cellAddedHandlers)
												eventHandler(sender, args);
						               	});
				}
				cellAddedHandlers.Add(value);
			}
			remove { cellAddedHandlers.Remove(value); }
		}

		/// <summary>
		/// Pairs each handler passed to add with the wrapper lambda actually subscribed on the
		/// worksheet, so remove can find the exact delegate to unsubscribe.
		/// </summary>
		private List<KeyValuePair<EventHandler, EventHandler>> cellValueChangedWrappers;
		internal event EventHandler CellValueChanged
		{
			add
			{
				// Each add wraps the handler in a new lambda, kept so that removal can take the
				// same lambda off the worksheet. The sender must be a Cell, and exceptions from
				// the handler are swallowed so they do not reach the worksheet's raise.
				EventHandler wrapper =
				                 		(sender, args) =>
				                 		{
				                 			// The cast and the Contains check run outside the try,
				                 			// so an exception from either reaches the worksheet's
				                 			// raise; only exceptions from the handler itself are
				                 			// swallowed.
				                 			Cell cell = (Cell)sender;
				                 			if (!Contains(cell))
				                 				return;
				                 			try
				                 			{
				                 				value(cell, args);
				                 			}
				                 			catch (Exception)
				                 			{
				                 			}
				                 		};
				if (cellValueChangedWrappers == null)
					cellValueChangedWrappers = new List<KeyValuePair<EventHandler, EventHandler>>();
				cellValueChangedWrappers.Add(new KeyValuePair<EventHandler, EventHandler>(value, wrapper));
				Worksheet.CellValueChanged += wrapper;
			}
			remove
			{
				// FindLastIndex uses delegate equality, so when the same handler was added twice
				// the most recent registration goes first. A handler that was never added, or a
				// remove before any add, finds index -1 and does nothing.
				int index = cellValueChangedWrappers == null ? -1 : cellValueChangedWrappers.FindLastIndex(p => p.Key == value);
				if (index < 0)
					return;
				Worksheet.CellValueChanged -= cellValueChangedWrappers[index].Value;
				cellValueChangedWrappers.RemoveAt(index);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
		#region Getting Simple Ranges

		/// <summary>
		/// Breaks the range into its simple parts. A composite range yields several, and copy and
		/// paste walk these parts.
		/// </summary>
		internal abstract IEnumerable<SimpleRange> GetSimpleRanges();
		#endregion
		#region Border

		internal abstract void SetBorderNoUndo(Border border, BorderType borderType);

		/// <summary>
		/// The out flag reports whether every cell in the range has the same border of this type.
		/// The returned border is only meaningful when it is true.
		/// </summary>
		internal abstract Border GetBorder(BorderType borderType, out bool uniform);

		/// <summary>
		/// Calls SetBorder with null once for every value of BorderType, all inside one workbook
		/// scope labelled Clear plus Borders. Each SetBorder opens its own worksheet scope inside
		/// that outer one.
		/// </summary>
		public void ClearBorders()
		{
			using (UndoUnitScope _ = Worksheet.Workbook.CreateUndoScope(StringTable.Clear + " " + StringTable.Borders))
				foreach (BorderType borderType in System.Enum.GetValues(typeof (BorderType)))
					SetBorder(null, borderType);
		}

		public void SetBorder(Border border, BorderType borderType)
		{
			using (Worksheet.CreateUndoScope(StringTable.Borders))
				SetBorderNoUndo(border, borderType);
		}
		#endregion
		#region Array

		public void SetArrayFormula(string text, Boolean localized)
		{
			using (Worksheet.Workbook.CreateUndoScope(StringTable.Formula))
				SetArrayFormulaImp(text, localized);
		}

		/// <summary>
		/// Parses the formula on the top-left cell and passes this range as the array extent. If
		/// parsing yields an ArrayFormulaReference and the range has more than one cell, every
		/// other cell gets a new ArrayFormulaReference that shares the same ArrayFormula object.
		/// For a 2x3 range, Surface is 6, so the top-left holds the parsed expression and five
		/// cells get references. If the top-left expression is not an ArrayFormulaReference, the
		/// other cells are left untouched.
		/// </summary>
		private void SetArrayFormulaImp(string text, Boolean localized)
		{
			Cell topLeft = TopLeft;
			topLeft.SetFormulaImp(text, localized, this);
			ArrayFormulaReference r = topLeft.Expression as ArrayFormulaReference;
			if (r != null && Surface != 1)
				foreach (Cell cell in GetAllCells())
					if (!ReferenceEquals(cell, topLeft))
						cell.Expression = new ArrayFormulaReference(r.ArrayFormula);
		}
		#endregion
		#region Range properties

		public abstract Cell TopLeft { get; }
		public abstract Worksheet Worksheet { get; }

		/// <summary>
		/// Comes from FirstCell, not TopLeft; the two are separate abstract members. Row is
		/// virtual, so a subclass can report a different origin.
		/// </summary>
		public virtual int Row
		{
			get { return FirstCell.Row.Index; }
		}

		public virtual int Column
		{
			get { return FirstCell.Column.Index; }
		}

		public abstract Cell this[int row, int column] { get; }
		internal abstract RangeAddress Address { get; }
		internal abstract Cell FirstCell { get; }

		public abstract int RowSpan { get; }
		public abstract int ColumnSpan { get; }

		public abstract bool IsFullRow { get; }
		public abstract bool IsFullColumn { get; }

		internal abstract bool IsSingleCell { get; }

		public abstract string Label { get; }

		internal abstract IEnumerable<Cell> GetAllCells();

		/// <summary>
		/// Returns a range shifted by the relative address; the callers are in subclasses.
		/// </summary>
		internal abstract Range Offseted(CellRelativeAddress address);
		#endregion
		#region Paste

		internal abstract void CopyFromImp(CellAddress sourceTopLeft, IEnumerable<SimpleRange> source, PasteInfo pasteInfo);

		/// <summary>
		/// Pastes the source's simple ranges, anchored at the source's top-left address so each
		/// part keeps its offset. Then it calls the table function's ClearFunction with the source
		/// range.
		/// </summary>
		internal void CopyFrom(Range source, PasteInfo info)
		{
			CopyFromImp(source.TopLeft.Address, source.GetSimpleRanges(), info);
			info.Functions.TableFunction.ClearFunction(source);
		}
		#endregion
		#region Equals

		/// <summary>
		/// Worksheets are compared by reference first, so equal addresses on different sheets are
		/// not equal. Only then are the addresses compared.
		/// </summary>
		public bool Equals(Range r)
		{
			return !ReferenceEquals(Worksheet, r.Worksheet) ? false : Address.Equals(r.Address);
		}
		#endregion
		#region Name or Label

		/// <summary>
		/// The first defined name in the workbook whose Matches accepts this range wins. Without a
		/// match, a single-cell range takes its cell's Label and any other range takes its own
		/// Label.
		/// </summary>
		public string NameOrLabel
		{
			get
			{
				foreach (DefinedName definedName in this.Worksheet.Workbook.DefinedNames)
					if (definedName.Matches(this))
						return definedName.Name;
				SingleCellRange scr = this as SingleCellRange;
				return scr != null ? scr.Cell.Label : Label;
			}
		}

		internal virtual string LabelForSelection
		{
			get { return Label; }
		}

		internal virtual string ShortLabel
		{
			get { return Label; }
		}

		/// <summary>
		/// FullLabel prefixes the sheet's SafeName, while FullShortLabel below uses the plain Name.
		/// </summary>
		public string FullLabel
		{
			get { return Worksheet.SafeName + "!" + Label; }
		}

		internal string FullShortLabel
		{
			get { return Worksheet.Name + "!" + ShortLabel; }
		}

		/// <summary>
		/// Adds the sheet prefix only when the label is shown relative to a different worksheet.
		/// </summary>
		internal string ShortLabelRelativeTo(Worksheet worksheet)
		{
			return ReferenceEquals(worksheet, Worksheet) ? ShortLabel : FullShortLabel;
		}
		#endregion
		#region Intersects

		/// <summary>
		/// Dispatches on the pair of concrete types. The same instance intersects itself, ranges on
		/// different worksheets never intersect, and a full-worksheet range meets anything on its
		/// sheet. A full row and a full column always cross. When range1's block finds no match and
		/// range1 is not composite, the call retries with the arguments swapped. For example, a
		/// CellsRange against a CompositeRange falls through the CellsRange block, then swaps, and
		/// the composite branch tests each part.
		/// </summary>
		internal static bool Intersects(Range range1, Range range2)
		{
			if (ReferenceEquals(range1, range2))
				return true;
			if (!ReferenceEquals(range1.Worksheet, range2.Worksheet))
				return false;
			if (range1 is FullWorksheetRange)
				return true;
			if (range2 is FullWorksheetRange)
				return true;
			FullRowRange fullRow1 = range1 as FullRowRange;
			if (fullRow1 != null)
			{
				FullRowRange fullRow2 = range2 as FullRowRange;
				if (fullRow2 != null)
					return fullRow1.Intersects(fullRow2);
				FullColumnRange fullColumn2 = range2 as FullColumnRange;
				if (fullColumn2 != null)
					return true;
				CellsRange cells2 = range2 as CellsRange;
				if (cells2 != null)
					return cells2.Address.Intersects(fullRow1.firstRow);
			}
			FullColumnRange fullColumn1 = range1 as FullColumnRange;
			if (fullColumn1 != null)
			{
				FullColumnRange fullColumn2 = range2 as FullColumnRange;
				if (fullColumn2 != null)
					return fullColumn1.Intersects(fullColumn2);
				FullRowRange fullRow2 = range2 as FullRowRange;
				if (fullRow2 != null)
					return true;
				CellsRange cells2 = range2 as CellsRange;
				if (cells2 != null)
					return cells2.Address.Intersects(fullColumn1.firstColumn);
			}
			CellsRange cells1 = range1 as CellsRange;
			if (cells1 != null)
			{
				FullColumnRange fullColumn2 = range2 as FullColumnRange;
				if (fullColumn2 != null)
					return cells1.Address.Intersects(fullColumn2.firstColumn);
				FullRowRange fullRow2 = range2 as FullRowRange;
				if (fullRow2 != null)
					return cells1.Address.Intersects(fullRow2.firstRow);
				CellsRange cells2 = range2 as CellsRange;
				if (cells2 != null)
					return cells1.Intersects(cells2);
			}
			{
				// A composite intersects when any of its parts does; the recursion handles parts
				// of any type.
				CompositeRange compositeRange1 = range1 as CompositeRange;
				if (compositeRange1 != null)
				{
					foreach (Range range in compositeRange1.Ranges)
						if (Intersects(range, range2))
							return true;
					return false;
				}
			}
			return Intersects(range2, range1);
		}
		#endregion
		#region Filter

		/// <summary>
		/// Hides the row of the first cell in each partial row when the predicate rejects it, and
		/// shows the row when the predicate accepts it. All changes fall under one Filter undo
		/// scope. The partial rows are copied into a list before any row visibility changes.
		/// </summary>
		internal void Filter(Predicate<PartialRowOrColumnRange> predicate)
		{
			using (Worksheet.CreateUndoScope(StringTable.Filter))
			{
				List<PartialRowOrColumnRange> l = new List<PartialRowOrColumnRange>(GetPartialRowOrColumnRanges(RowOrColumn.Row));
				foreach (PartialRowOrColumnRange rr in l)
					rr.Cells[0].Row.IsHidden = !predicate(rr);
			}
		}
		#endregion
		#region Get Row/Column Ranges

		internal abstract IEnumerable<Column> GetColumns();
		internal abstract IEnumerable<Row> GetRows();

		internal abstract Range GetColumnRange(int index);
		internal abstract Range GetRowRange(int index);

		/// <summary>
		/// Converts each absolute row index into an offset from the top-left row. With TopLeft on
		/// row 4, row 6 becomes GetRowRange(2).
		/// </summary>
		internal IEnumerable<Range> GetRowRanges()
		{
			foreach (Row row in GetRows())
				yield return GetRowRange(row.Index - TopLeft.Row.Index);
		}

		internal IEnumerable<Range> GetColumnRanges()
		{
			foreach (Column column in GetColumns())
				yield return GetColumnRange(column.Index - TopLeft.Column.Index);
		}
		#endregion
		#region Row/Column Index

		/// <summary>
		/// Adds the row offset and the column offset from TopLeft. With TopLeft at (2,3), the cell
		/// (2,7) gives 4. Along a single row or column this is the position in it; in a 2-D range,
		/// offsets (0,1) and (1,0) both give 1.
		/// </summary>
		internal virtual int GetCellIndex(Cell c)
		{
			return c.Row.Index + c.Column.Index - TopLeft.Row.Index - TopLeft.Column.Index;
		}
		#endregion
		#region Contains

		/// <summary>
		/// Uses the half-open interval [Column, Column + ColumnSpan). With Column 3 and ColumnSpan
		/// 2, columns 3 and 4 are inside and column 5 is not. ContainsRow below applies the same
		/// rule to rows.
		/// </summary>
		internal bool ContainsColumn(Column column)
		{
			int index = column.Index;
			return index >= Column && index < Column + ColumnSpan;
		}

		internal bool ContainsRow(Row row)
		{
			int index = row.Index;
			return index >= Row && index < Row + RowSpan;
		}

		internal abstract bool Contains(Range range);

		internal abstract bool Contains(CellAddress address);

		/// <summary>
		/// The worksheet check comes first because a CellAddress carries no sheet, so the same
		/// address on another sheet would otherwise match.
		/// </summary>
		internal bool Contains(Cell cell)
		{
			if (!ReferenceEquals(cell.Worksheet, Worksheet))
				return false;
			return Contains(cell.Address);
		}

		/// <summary>
		/// A range that takes in the merged cells it touches.
		/// </summary>
		internal static Range Create(Worksheet worksheet, RangeAddress rangeAddress)
		{
			return Create(worksheet, rangeAddress, true);
		}

		/// <summary>
		/// The full-column test comes first, so an address that is full in both directions becomes
		/// a FullWorksheetRange. Full columns or full rows take the columns or rows between TopLeft
		/// and BottomRight. Any other address goes to CellsRange.Create, which receives the adjust
		/// flag.
		/// </summary>
		internal static Range Create(Worksheet worksheet, RangeAddress rangeAddress, Boolean adjust)
		{
			if (rangeAddress.IsFullColumn)
			{
				if (rangeAddress.IsFullRow)
					return new FullWorksheetRange(worksheet);
				return new FullColumnRange(worksheet.Columns[rangeAddress.TopLeft.Column],
				                           worksheet.Columns[rangeAddress.BottomRight.Column]);
			}
			if (rangeAddress.IsFullRow)
				return new FullRowRange(worksheet.Rows[rangeAddress.TopLeft.Row],
				                        worksheet.Rows[rangeAddress.BottomRight.Row]);
			return CellsRange.Create(worksheet, rangeAddress, adjust);
		}

		/// <summary>
		/// Returns true only for a CompositeRange whose every part this range contains. A composite
		/// with no parts gives true, and a non-composite argument gives false even when it lies
		/// inside this range.
		/// </summary>
		internal bool ContainsCompositeRange(Range range)
		{
			CompositeRange cr = range as CompositeRange;
			if (cr != null)
			{
				foreach (SimpleRange simpleRange in cr.Ranges)
					if (!Contains(simpleRange))
						return false;
				return true;
			}
			return false;
		}
		#endregion
		#region Union

		/// <summary>
		/// Flattens both ranges into simple parts and removes duplicates with the default equality
		/// comparer of SimpleRange. The parts of range1 come first, followed by the new parts of
		/// range2.
		/// </summary>
		internal static CompositeRange Union(Range range1, Range range2)
		{
			return new CompositeRange(GetRanges(range1).Union(GetRanges(range2)));
		}

		private static IEnumerable<SimpleRange> GetRanges(Range range)
		{
			if (range is CompositeRange)
			{
				foreach (SimpleRange simpleRange in ((CompositeRange)range).Ranges)
					yield return simpleRange;
				yield break;
			}
			// A range that is neither a CompositeRange nor a SimpleRange makes this cast throw
			// InvalidCastException.
			yield return (SimpleRange)range;
		}
		#endregion
		#region Cell Enumerator

		internal abstract IEnumerable<Cell> GetNonEmptyCells();

		IEnumerable<Extensibility.ICell> Extensibility.IRange.GetNonEmptyCells()
		{
			foreach (Cell cell in GetNonEmptyCells())
				yield return cell;
		}

		Extensibility.ICell Extensibility.IRange.FirstCell
		{
			get { return FirstCell; }
		}

		int Extensibility.IRange.ColumnSpan
		{
			get { return ColumnSpan; }
		}

		int Extensibility.IRange.RowSpan
		{
			get { return RowSpan; }
		}

		Extensibility.ICell Extensibility.IRange.this[int row, int column]
		{
			get { return this[row, column]; }
		}

		int Extensibility.IRange.RowIndex
		{
			get { return Row; }
		}

		int Extensibility.IRange.ColumnIndex
		{
			get { return Column; }
		}

		/// <summary>
		/// A composite range counts its parts; any other range counts as a single area.
		/// </summary>
		int Extensibility.IRange.Areas
		{
			get
			{
				CompositeRange cr = this as CompositeRange;
				if (cr != null)
					return cr.Ranges.Count;
				return 1;
			}
		}

		Extensibility.IRange Extensibility.IRange.GetRowRange(int index)
		{
			return GetRowRange(index);
		}

		Extensibility.IRange Extensibility.IRange.GetColumnRange(int index)
		{
			return GetColumnRange(index);
		}

		Extensibility.IRange Expressions.ICellEnumerator.ToRange()
		{
			return this;
		}

		Extensibility.IWorksheet Extensibility.IRange.Worksheet
		{
			get { return Worksheet; }
		}
		#endregion
		#region Partial Row/Column Ranges

		/// <summary>
		/// Splits the range into row or column slices. Filter and Sort both work on these slices.
		/// </summary>
		internal abstract IEnumerable<PartialRowOrColumnRange> GetPartialRowOrColumnRanges(RowOrColumn c);
		#endregion
		#region T GetCell/Value

		/// <summary>
		/// Yields null when the cells disagree. GetValueCellValue below also yields null when they
		/// agree on a null value. For example, a range mixing bold and normal cells reports
		/// FontWeight as null.
		/// </summary>
		private T GetRefCellValue<T>(CellProperty p) where T : class
		{
			bool uniform;
			object o = GetCellValue(p, out uniform);
			return uniform ? (T)o : default(T);
		}

		private T? GetValueCellValue<T>(CellProperty p) where T : struct
		{
			bool uniform;
			object o = GetCellValue(p, out uniform);
			return uniform && o != null ? (T?)(T)o : null;
		}
		#endregion
		#region IRange.Font

		/// <summary>
		/// Each setter ignores null. Reading a mixed value and assigning it back therefore changes
		/// nothing instead of clearing the cells.
		/// </summary>
		public FontWeight? FontWeight
		{
			get
			{
				return GetValueCellValue<FontWeight>(CellProperty.FontWeight);
			}
			set
			{
				if (!value.HasValue)
					return;
				SetCellValue(CellProperty.FontWeight, value);
			}
		}

		public SpreadsheetColor Foreground
		{
			get
			{
				return GetRefCellValue<SpreadsheetColor>(CellProperty.Foreground);
			}
			set
			{
				if (value == null)
					return;
				SetCellValue(CellProperty.Foreground, value);
			}
		}
		#endregion
		#region IRange {Background}

		public Fill Background
		{
			get
			{
				return GetRefCellValue<Fill>(CellProperty.Background);
			}
			set
			{
				if (value == null)
					return;
				SetCellValue(CellProperty.Background, value);
			}
		}
		#endregion
		#region IRange.TextWrapping

		/// <remarks>Returns null if selection is not homogeneous.</remarks>
		public TextWrapping? TextWrapping
		{
			get
			{
				return GetValueCellValue<TextWrapping>(CellProperty.TextWrapping);
			}
			set
			{
				if (!value.HasValue)
					return;
				SetCellValue(CellProperty.TextWrapping, value);
			}
		}
		#endregion
		#region IRange {Alignment}

		public VerticalCellAlignment? VerticalAlignment
		{
			get
			{
				return GetValueCellValue<VerticalCellAlignment>(CellProperty.VerticalAlignment);
			}
			set
			{
				if (!value.HasValue)
					return;
				SetCellValue(CellProperty.VerticalAlignment, value);
			}
		}

		public HorizontalCellAlignment? HorizontalAlignment
		{
			get
			{
				return GetValueCellValue<HorizontalCellAlignment>(CellProperty.HorizontalAlignment);
			}
			set
			{
				if (!value.HasValue)
					return;
				SetCellValue(CellProperty.HorizontalAlignment, value);
			}
		}
		#endregion
		#region IRange.FontStyle

		/// <remarks>Returns null if selection is not homogeneous.</remarks>
		public FontStyle? FontStyle
		{
			get
			{
				return GetValueCellValue<FontStyle>(CellProperty.FontStyle);
			}
			set
			{
				if (!value.HasValue)
					return;
				SetCellValue(CellProperty.FontStyle, value);
			}
		}

		public Format Format
		{
			get
			{
				return GetRefCellValue<Format>(CellProperty.Format);
			}
			set
			{
				if (value == null)
					return;
				SetCellValue(CellProperty.Format, value);
			}
		}
		#endregion
		#region IRange.FontUnderline

		public UnderlineType? FontUnderline
		{
			get
			{
				return GetValueCellValue<UnderlineType>(CellProperty.FontUnderline);
			}
			set
			{
				if (!value.HasValue)
					return;
				SetCellValue(CellProperty.FontUnderline, value);
			}
		}
		#endregion

		public FontFamily FontFamily
		{
			get
			{
				return GetRefCellValue<FontFamily>(CellProperty.FontFamily);
			}
			set
			{
				if (value == null)
					return;
				SetCellValue(CellProperty.FontFamily, value);
			}
		}
		#region IRange.FontSize

		/// <remarks>Returns null if the selection is not homogeneous.</remarks>
		public Double? FontSize
		{
			get
			{
				return GetValueCellValue<Double>(CellProperty.FontSize);
			}
			set
			{
				if (!value.HasValue)
					return;
				// Passing value.Value boxes the same Double as passing the nullable would, because
				// a non-null nullable boxes as its underlying type.
				SetCellValue(CellProperty.FontSize, value.Value);
			}
		}
		#endregion

		public Boolean? IsLocked
		{
			get
			{
				return GetValueCellValue<Boolean>(CellProperty.IsLocked);
			}
			set
			{
				if (!value.HasValue)
					return;
				SetCellValue(CellProperty.IsLocked, value.Value);
			}
		}

		internal Boolean? IsHidden
		{
			get
			{
				return GetValueCellValue<Boolean>(CellProperty.IsHidden);
			}
			set
			{
				if (!value.HasValue)
					return;
				SetCellValue(CellProperty.IsHidden, value.Value);
			}
		}
		#region ToggleCellValue

		/// <summary>
		/// Reads only the first cell, flips that value, and writes the result to the whole range.
		/// If the first cell is bold and the others are normal, every cell becomes normal.
		/// Properties other than the four handled below throw NotSupportedException.
		/// </summary>
		internal void ToggleCellValue(CellProperty p)
		{
			object obj = GetFirstCellValue(p);
			object o;
			switch (p)
			{
				case CellProperty.FontUnderline:
					UnderlineType ut = (UnderlineType)obj;
					o = ut == UnderlineType.None ? UnderlineType.Single : UnderlineType.None;
					break;
				case CellProperty.TextWrapping:
					TextWrapping tw = (TextWrapping)obj;
					o = tw == System.Windows.TextWrapping.NoWrap ? System.Windows.TextWrapping.Wrap : System.Windows.TextWrapping.NoWrap;
					break;
				case CellProperty.FontWeight:
					FontWeight fw = (FontWeight)obj;
					o = fw == FontWeights.Normal ? FontWeights.Bold : FontWeights.Normal;
					break;
				case CellProperty.FontStyle:
					FontStyle fs = (FontStyle)obj;
					o = fs == FontStyles.Normal ? FontStyles.Italic : FontStyles.Normal;
					break;
				default:
					throw new NotSupportedException();
			}
			SetCellValue(p, o);
		}
		#endregion
		#region First Cell Value
		/// <summary>
		/// Gives the value of one property in the range's first cell. ToggleCellValue decides the
		/// new value from this alone.
		/// </summary>
		internal abstract object GetFirstCellValue(CellProperty p);
		#endregion
		#region Set Cell Value

		/// <summary>
		/// Writes the value and then raises PropertyChanged, both inside a range undo scope tied to
		/// this property.
		/// </summary>
		internal virtual void SetCellValue(CellProperty property, object value)
		{
			using (Worksheet.CreateRangeUndoScope(this, property))
			{
				SetCellValueNoUndo(property, value);
				NotifyPropertyChanged(property);
			}
		}
		#endregion
		#region Set Cell Value No Undo

		internal abstract void SetCellValueNoUndo(CellProperty p, object value);
		#endregion
		#region Get Cell Value

		/// <summary>
		/// The base getters treat a false uniform flag as a mixed value and return null.
		/// </summary>
		internal abstract object GetCellValue(CellProperty p, out Boolean uniform);

		#region IArray implementation

		/// <summary>
		/// Checks row and column as offsets from the range origin. Negative offsets, or origin plus
		/// offset beyond the sheet maximum, raise an #N/A ErrorException. With Row 10, row 5 is
		/// tested as absolute row 15. Offsets past RowSpan but still on the sheet are not rejected
		/// here and go to this[row, column].
		/// </summary>
		object IArray.this[int row, int column]
		{
			get
			{
				if (row < 0 || column < 0)
					throw new Extensibility.ErrorException(Errors.NaError);
				if (row + Row > Spreadsheet.Row.MaxIndex)
					throw new Extensibility.ErrorException(Errors.NaError);
				if (column + Column > Spreadsheet.Column.MaxIndex)
					throw new Extensibility.ErrorException(Errors.NaError);
				return this[row, column].Value;
			}
		}

		int IArray.RowCount
		{
			get { return RowSpan; }
		}

		int IArray.ColumnCount
		{
			get { return ColumnSpan; }
		}

		/// <summary>
		/// Yields Cell objects, not their values, and only non-empty cells. A cell with a span is
		/// skipped when its own address lies outside the range.
		/// </summary>
		IEnumerator<object> IEnumerable<object>.GetEnumerator()
		{
			foreach (Cell cell in GetNonEmptyCells())
			{
				if (cell.HasSpan && !Contains(cell.Address))
					continue;
				yield return cell;
			}
		}

		#endregion
		#endregion
		#region Style Record

		internal abstract StyleRecord GetStyleRecord();
		#endregion
		#region Clear

		/// <summary>
		/// Only non-empty cells are visited; ClearCellValue below follows the same pattern for a
		/// single property.
		/// </summary>
		internal void ClearValues()
		{
			using (Worksheet.CreateUndoScope(StringTable.Clear))
				foreach (Cell cell in GetNonEmptyCells())
					cell.ClearValue();
		}

		internal void ClearCellValue(CellProperty cellProperty)
		{
			using (Worksheet.CreateUndoScope(StringTable.Clear))
				foreach (Cell cell in GetNonEmptyCells())
					cell.ClearCellValue(cellProperty);
		}
		#endregion
		#region Enumerable

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<object>)this).GetEnumerator();
		}
		#endregion
		#region Style

		internal void SetStyle(CellStyle s)
		{
			using (Worksheet.CreateUndoScope(StringTable.Style))
				SetStyleNoUndo(s);
		}

		internal abstract void SetStyleNoUndo(CellStyle s);
		#endregion
		#region Colum/Row Width/Height

		/// <summary>
		/// Gives every column of the range the same width under one Width undo scope. SetRowsHeight
		/// below does the same for row heights.
		/// </summary>
		internal void SetColumnsWidth(Double w)
		{
			using (Worksheet.CreateUndoScope(StringTable.Width))
				SetColumnsWidthNoUndo(w);
		}

		internal virtual void SetColumnsWidthNoUndo(Double w)
		{
			foreach (Column column in GetColumns())
				column.Width = w;
		}

		internal void SetRowsHeight(Double value)
		{
			using (Worksheet.CreateUndoScope(StringTable.Height))
				SetRowsHeightNoUndo(value);
		}

		internal virtual void SetRowsHeightNoUndo(Double value)
		{
			foreach (Row row in GetRows())
				row.Height = value;
		}
		#endregion
		#region Navigator

		internal abstract Cell GetNextCell(Cell cell, CellNavigationDirection direction);
		#endregion
		#region ToReference

		internal abstract RangeReference ToReference();
		#endregion
		#region ToFlovDocument

		internal abstract FlowDocument ToFlowDocument(string columnSeparator);
		#endregion
		#region Auto Sum

		/// <summary>
		/// The default direction is Up. A range taller than it is wide sums to the Left instead,
		/// and a top-left equal to a default-constructed CellAddress sums to the Right. Ranges with
		/// more than 200 cells are left unchanged. A cell at column 0 and row 0 sums its right
		/// neighbour. Every other cell gets "=" plus the function name plus "(" plus the found
		/// range's Label plus ")" when a range is found.
		/// </summary>
		internal void AutoSum(string functionName)
		{
			NavigationDirection? direction = NavigationDirection.Up;
			if (ColumnSpan < RowSpan)
				direction = NavigationDirection.Left;
			CellAddress cellAddress = TopLeft.Address;
			if (cellAddress.Equals(new CellAddress()))
				direction = NavigationDirection.Right;
			if (Surface > 200)
				return;
			foreach (Cell cell in GetAllCells())
			{
				Range rangeToSum;
				CellAddress address = cell.Address;
				if (address.Column == 0 && cell.Address.Row == 0)
					rangeToSum = new SingleCellRange(cell.GetNeighbor(NavigationDirection.Right));
				else
					rangeToSum = FindRangeFor(cell, direction);
				if (rangeToSum != null)
					cell.Formula = "=" + functionName + "(" + rangeToSum.Label + ")";
			}
		}
		#endregion
		#region FindRangeFor

		/// <summary>
		/// With a direction, it searches only that way. Without one, it tries Up and Left and
		/// returns whichever is found; when both are found the larger Surface wins, and ties go to
		/// Up.
		/// </summary>
		private static Range FindRangeFor(Cell cell, NavigationDirection? dir)
		{
			if (dir != null)
				return FindRangeForInDirection(cell, dir.Value);
			Range up = FindRangeForInDirection(cell, NavigationDirection.Up);
			Range left = FindRangeForInDirection(cell, NavigationDirection.Left);
			if (up == null)
			{
				if (left != null)
					return left;
				return null;
			}
			if (left == null)
				return up;
			if (up.Surface >= left.Surface)
				return up;
			return left;
		}

		internal int Surface
		{
			get { return ColumnSpan*RowSpan; }
		}

		/// <summary>
		/// Walks from the neighbour, skips leading empty cells, and remembers the last non-empty
		/// one. It stops at the first empty cell after a non-empty run, at the edge, or after a
		/// little over 100 steps. For example, from C10 going Up with C9 and C8 empty, C7 to C5
		/// filled and C4 empty, it stops at C4 and returns C5 to C9, including the empty cells next
		/// to the start.
		/// </summary>
		private static Range FindRangeForInDirection(Cell cell, NavigationDirection direction)
		{
			Cell candidate = cell.GetNeighbor(direction);
			Cell end = null;
			int nOfIterations = 0;
			while (candidate != null)
			{
				if (candidate.Value != null)
					end = candidate;
				else
					if (end != null)
						break;
				Cell nextCandidate = candidate.GetNeighbor(direction);
				if (nextCandidate == null || ReferenceEquals(candidate, nextCandidate))
					break;
				candidate = nextCandidate;
				if (nOfIterations++ > 100)
					break; // avoids an endless loop
			}
			if (end != null)
			{
				Cell cell1 = candidate;
				return CellsRange.Create(cell1.Worksheet,
				                         new RangeAddress(end.Address, cell.GetNeighbor(direction).Address));
			}
			return null;
		}
		#endregion
		#region Get Sheet Value

		/// <summary>
		/// Sorts the row slices using CellComparator.ComparePartialRowRangesUp.
		/// </summary>
		public void Sort()
		{
			Sort(CellComparator.ComparePartialRowRangesUp, RowOrColumn.Row);
		}

		/// <summary>
		/// Holds a snapshot of one cell's content and formatting, taken at construction, so the
		/// cell can be cleared and then rebuilt elsewhere.
		/// </summary>
		private class CellDataForSorting
		{
			private readonly Comment _comment;
			private readonly ConditionalFormatting _conditionalFormatting;
			private readonly DataBarInformation _dataBar;
			private readonly Office.Spreadsheet.Expressions.Expression _expression;
			private readonly Cell _originalCell;
			private readonly StyleRecord _styleRecord;
			private readonly RichTextParagraph _richValue;
			private readonly object _value;

			public CellDataForSorting(Cell originalCell)
			{
				_originalCell = originalCell;
				_value = _originalCell.Value;
				_comment = _originalCell.Comment;
				_conditionalFormatting = _originalCell.ConditionalFormatting;
				_expression = _originalCell.Expression;
				_richValue = _originalCell.RichValue;
				_dataBar = _originalCell.DataBar;
				_styleRecord = _originalCell.StyleRecord;
			}

			public Cell OriginalCell
			{
				get { return _originalCell; }
			}

			/// <summary>
			/// Borders are saved and put back around the style record, so borders stay with the
			/// target position rather than moving with the content. An expression is offset by the
			/// distance moved, which shifts its relative references; otherwise the plain value is
			/// copied.
			/// </summary>
			public void Apply(Cell cell)
			{
				Borders tmpBorders = cell.Borders;
				cell.SetStyleRecordSafe(_styleRecord);
				cell.Borders = tmpBorders;
				cell.Comment = _comment;
				cell.ConditionalFormatting = _conditionalFormatting;
				cell.DataBar = _dataBar;
				cell.RichValue = _richValue;
				if (_expression != null)
					cell.SetExpression(_expression.Offset(cell.Address - OriginalCell.Address));
				else
					cell.Value = _value;
			}

			/// <summary>
			/// Clears everything the snapshot holds from the original cell except its borders,
			/// which are saved and put back around the empty style record.
			/// </summary>
			public void UnApply()
			{
				OriginalCell.Value = null;
				Borders tmpBorders = OriginalCell.Borders;
				OriginalCell.SetStyleRecordSafe(new StyleRecord());
				OriginalCell.Borders = tmpBorders;
				OriginalCell.Comment = null;
				OriginalCell.ConditionalFormatting = null;
				OriginalCell.DataBar = null;
				OriginalCell.RichValue = null;
				OriginalCell.SetExpression(null);
			}
		}

		/// <summary>
		/// Holds one slice and snapshots of its non-empty cells only. Empty cells are not recorded,
		/// so they stay empty after the slice is cleared and written again.
		/// </summary>
		private class RangeForSorting
		{
			private readonly List<CellDataForSorting> _cellData = new List<CellDataForSorting>();
			private readonly Worksheet _worksheet;

			public RangeForSorting(PartialRowOrColumnRange range, Worksheet worksheet)
			{
				_worksheet = worksheet;
				Range = range;
				foreach (Cell cell in range.GetNonEmptyCells())
					_cellData.Add(new CellDataForSorting(cell));
			}

			public PartialRowOrColumnRange Range { get; set; }

			/// <summary>
			/// For rows, each snapshot goes to the target row and keeps its own column; for
			/// columns, it goes to the target column and keeps its row.
			/// </summary>
			public void Apply(CellAddress address, RowOrColumn direction)
			{
				switch (direction)
				{
					case RowOrColumn.Row:
						foreach (CellDataForSorting cdfs in _cellData)
							cdfs.Apply(_worksheet[address.Row, cdfs.OriginalCell.Column.Index]);
						break;
					case RowOrColumn.Column:
						foreach (CellDataForSorting cdfs in _cellData)
							cdfs.Apply(_worksheet[cdfs.OriginalCell.Row.Index, address.Column]);
						break;
					default:
						throw new NotSupportedException();
				}
			}

			public void UnApply()
			{
				foreach (CellDataForSorting cdfs in _cellData)
					cdfs.UnApply();
			}
		}

		/// <summary>
		/// The Select lambda runs as the list is filled, so every snapshot exists before any cell
		/// changes. Ties fall back to the slice Index, which keeps the original order of equal
		/// slices.
		/// </summary>
		internal void Sort(Comparison<PartialRowOrColumnRange> comparison, RowOrColumn rc)
		{
			using (Worksheet.CreateUndoScope(StringTable.Sort))
			{
				CellAddress oldActiveCellAddress = Worksheet.ActiveCell.Address;
				// The SortUndoUnit is added only when undo is enabled, and before the slices are
				// read.
				if (Worksheet.Workbook.UndoEnabled)
					Worksheet.Workbook.AddUndoUnit(new SortUndoUnit());
				List<PartialRowOrColumnRange> ranges = new List<PartialRowOrColumnRange>(GetPartialRowOrColumnRanges(rc));
				List<RangeForSorting> rangesForSort = new List<RangeForSorting>(
					GetPartialRowOrColumnRanges(rc).Select(pp => new RangeForSorting(pp, Worksheet)));
				if (rangesForSort.Count == 1)
					return; // Greyed out so we'll return silently
				rangesForSort.Sort(
					(x, y) =>
					{
						int res = comparison(x.Range, y.Range);
						if (res != 0)
							return res;
						return x.Range.Index.CompareTo(y.Range.Index);
					});
				CellAddress currentDestination = TopLeft.Address;
				// Every slice is cleared before any is written back. Otherwise clearing a later
				// slice could wipe data just written into its old position: if slice A moves into
				// row 2 first, clearing slice B, which came from row 2, would erase A.
				foreach (RangeForSorting rangeForSort in rangesForSort)
					rangeForSort.UnApply();
				// Slices are written in sorted order from the top-left, and the destination moves
				// down one row or right one column per slice.
				foreach (RangeForSorting rangeForSort in rangesForSort)
				{
					rangeForSort.Apply(currentDestination, rc);
					switch (rc)
					{
						case RowOrColumn.Row:
							currentDestination = currentDestination.GetNeighbor(NavigationDirection.Down);
							break;
						case RowOrColumn.Column:
							currentDestination = currentDestination.GetNeighbor(NavigationDirection.Right);
							break;
						default:
							throw new NotSupportedException();
					}
				}
				// The active cell is restored by its old address, not by the Cell object, so the
				// selection stays on the same position after the content moves.
				Worksheet.ActiveCell = Worksheet[oldActiveCellAddress];
			}
		}
		#endregion
		#region Property Changed

		/// <summary>
		/// Nothing is raised while the workbook is in preview mode. The property name is the
		/// CellProperty enum name.
		/// </summary>
		internal void NotifyPropertyChanged(CellProperty p)
		{
			if (PropertyChanged != null && !Worksheet.Workbook.InPreviewMode)
				PropertyChanged(this, new PropertyChangedEventArgs(p.ToString()));
		}
		#endregion
		#region SetStyleRecordNoUndo(StyleRecord)
		internal void SetStyleRecord(StyleRecord styleRecord)
		{
			using (Worksheet.Workbook.CreateUndoScope(StringTable.FormatCells))
				SetStyleRecordNoUndo(styleRecord);
		}

		/// <summary>
		/// In the base, the record goes only to non-empty cells; subclasses may override this.
		/// </summary>
		internal virtual void SetStyleRecordNoUndo(StyleRecord styleRecord)
		{
			foreach (Cell cell in GetNonEmptyCells())
				cell.SetStyleRecordUnsafe(styleRecord);
		}
		#endregion
		#region Projected
		/// <summary>
		/// The same range on another worksheet.
		/// </summary>
		internal Range Projected(Worksheet worksheet)
		{
			return Projected(worksheet, new CellRelativeAddress(0, 0));
		}

		/// <summary>
		/// A simple range projects itself with the offset. Anything else is cast to CompositeRange
		/// and each part is projected, so another range type would throw InvalidCastException. The
		/// overload above passes offset (0,0).
		/// </summary>
		internal Range Projected(Worksheet worksheet, CellRelativeAddress range)
		{
			SimpleRange simple = this as SimpleRange;
			if (simple != null)
			{
				return simple.ProjectedSimple(worksheet, range);
			}
			else
			{
				CompositeRange composite = (CompositeRange)this;
				return new CompositeRange(composite.Ranges.Select(r => r.ProjectedSimple(worksheet, range)));
			}
		}
		#endregion
		#region GetNonEmpty{Columns|Rows}

		/// <summary>
		/// The base returns every column, or every row below, and subclasses may narrow this to
		/// non-empty ones.
		/// </summary>
		internal virtual IEnumerable<Column> GetNonEmptyColumns()
		{
			return GetColumns();
		}

		internal virtual IEnumerable<Row> GetNonEmptyRows()
		{
			return GetRows();
		}
		#endregion
		#region Clear

		/// <summary>
		/// Runs the caller's action on each non-empty cell inside a workbook undo scope labelled
		/// with the given name.
		/// </summary>
		internal void Clear(String name, Action<Cell> cellUnaryFunction)
		{
			using (UndoUnitScope _ = Worksheet.Workbook.CreateUndoScope(name))
			{
				foreach (Cell cell in GetNonEmptyCells())
					cellUnaryFunction(cell);
			}
		}
		#endregion
		#region ToFull{RowsColumns}Range

		/// <summary>
		/// Covers rows from the top-left row through top-left row plus RowSpan minus 1. TopLeft on
		/// row 4 with RowSpan 3 gives rows 4 to 6. ToFullColumnRange below does the same for
		/// columns.
		/// </summary>
		internal FullRowRange ToFullRowRange()
		{
			return new FullRowRange(TopLeft.Row, Worksheet.Rows[TopLeft.Row.Index + (RowSpan - 1)]);
		}

		internal FullColumnRange ToFullColumnRange()
		{
			return new FullColumnRange(TopLeft.Column, Worksheet.Columns[TopLeft.Column.Index + (ColumnSpan - 1)]);
		}
		#endregion
		#region ToRange(String label)

		/// <summary>
		/// Unlike Create, this tests full row first, so an address full in both directions becomes
		/// a FullRowRange. Other addresses become a MultiCellsRange with no merged-cell adjustment.
		/// </summary>
		[Obsolete]
		internal static Range FromAddress(Worksheet ws, RangeAddress address)
		{
			if (address.IsFullRow)
			{
				return new FullRowRange(ws.Rows[address.TopLeft.Row], ws.Rows[address.BottomRight.Row]);
			}
			if (address.IsFullColumn)
				return new FullColumnRange(ws.Columns[address.TopLeft.Column], ws.Columns[address.BottomRight.Column]);
			return new MultiCellsRange(ws, address);
		}
		#endregion
	}
}
