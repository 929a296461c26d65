using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using Office.Core;
using Office.Core.Serialization;
using Office.Drawing.Internals;
using Office.Spreadsheet.Expressions;
using Office.Spreadsheet.Internals;
using Office.Spreadsheet.Office2003;
using Office.Spreadsheet.Parsing;
using Office.Vml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A sheet of cells: its rows and columns, the cells that hold something, the view state
	/// (selection, active cell, panes), tables, conditional formats and drawings. It reads and
	/// writes its own worksheet part and the Worksheet element of the older XML format.
	/// </summary>
	public class Worksheet : Sheet, Extensibility.IWorksheet, IOffice2003XmlSerializable
	{
		/// <summary>
		/// The day a time of day without a date sits on: serial number 0 of the 1900 system.
		/// </summary>
		internal static readonly DateTime ZeroDate = new DateTime(1899, 12, 31);

		/// <summary>
		/// 15 points, the row height of an empty sheet.
		/// </summary>
		private const double defaultRowHeightInPixels = 20;

		/// <summary>
		/// Column width in characters of an empty sheet.
		/// </summary>
		private const double defaultCharacterWidth = 8.43;

		private readonly DoubleCellBag _cells;
		private readonly RowCollection _rows;
		private readonly ColumnCollection _columns;
		private readonly RowRootGroup _rootRowGroup;
		private readonly ColumnRootGroup _rootColumnGroup;
		private SheetView _view;
		private WorksheetPane _topLeftPane;
		private WorksheetPane _topRightPane;
		private WorksheetPane _bottomLeftPane;
		private WorksheetPane _bottomRightPane;
		private WorksheetPane _activePane;
		private readonly ObservableCollection<Table> _tables = new ObservableCollection<Table>();
		private readonly ObservableCollection<ConditionalFormatting> _conditionalFormatting = new ObservableCollection<ConditionalFormatting>();
		private readonly List<CustomSheetView> _customSheetViews = new List<CustomSheetView>();
		private readonly List<Break> _rowBreaks = new List<Break>();
		private readonly List<Break> _columnBreaks = new List<Break>();
		private Drawing.Drawing _drawing;
		private VmlDrawing _legacyVmlDrawing;
		private FontMetrics _fontMetrics;
		private double _defaultRowHeight = defaultRowHeightInPixels;
		private double? _defaultCharacterWidth;
		private CellAddress _bottomRight;
		private int _right;
		private int _bottom;
		private int _generation;

		private EventHandler<CellEventArgs> _cellAdded;
		private EventHandler<CellMovedArgs> _cellMoved;
		private readonly WeakHandlers<CellEventArgs> _weakCellAdded = new WeakHandlers<CellEventArgs>();
		private readonly WeakHandlers<CellMovedArgs> _weakCellMoved = new WeakHandlers<CellMovedArgs>();

		internal Worksheet(Workbook workbook, SheetInfo info)
			: base(workbook, info)
		{
			_cells = new DoubleCellBag(this);
			_rows = new RowCollection(this);
			_columns = new ColumnCollection(this);
			_rootRowGroup = new RowRootGroup(this);
			_rootColumnGroup = new ColumnRootGroup(this);
			_view = new SheetView(this);
		}

		internal Worksheet(Workbook workbook, string name)
			: this(workbook, new SheetInfo(name))
		{
		}

		#region Rows, columns and cells

		public RowCollection Rows
		{
			get { return _rows; }
		}

		public ColumnCollection Columns
		{
			get { return _columns; }
		}

		internal Group RootRowGroup
		{
			get { return _rootRowGroup; }
		}

		internal Group RootColumnGroup
		{
			get { return _rootColumnGroup; }
		}

		/// <summary>
		/// The cell at the given zero-based row and column. A cell that holds nothing is made on
		/// the fly and kept only while someone refers to it.
		/// </summary>
		public Cell this[int row, int column]
		{
			get { return _cells[new CellAddress(row, column)]; }
		}

		public Cell this[CellAddress address]
		{
			get { return _cells[address]; }
		}

		internal DoubleCellBag Cells
		{
			get { return _cells; }
		}

		internal NonVolatileCellBag NonVolatileCells
		{
			get { return _cells.NonVolatileCells; }
		}

		/// <summary>
		/// The cells that hold something, each once.
		/// </summary>
		internal IEnumerable<Cell> GetCells()
		{
			return NonVolatileCells;
		}

		/// <summary>
		/// The stored cell at the given place, or null; no cell is made.
		/// </summary>
		internal Cell GetNonVolatileCell(int row, int column)
		{
			return NonVolatileCells.GetItemIfAny(new CellAddress(row, column));
		}

		/// <summary>
		/// Keeps a cell that was only made on the fly, now that it holds something.
		/// </summary>
		internal void Promote(Cell cell)
		{
			_cells.RemoveVolatileCell(cell);
			addStoredCell(cell);
		}

		/// <summary>
		/// Puts a cell back at the given place, as when a removal is undone.
		/// </summary>
		internal void AddCellAt(Cell cell, CellAddress address)
		{
			cell.SetAddress(address);
			addStoredCell(cell);
		}

		private void addStoredCell(Cell cell)
		{
			cell.Row.Add(cell);
			cell.Column.Add(cell);
			_cells.AddNonVolatileCell(cell);
		}

		/// <summary>
		/// Cells read from a file are already in their row; they are registered with their
		/// column and the sheet without raising events.
		/// </summary>
		private void registerReadCells(Row row)
		{
			foreach (Cell cell in row.GetNonEmptyCells())
			{
				if (NonVolatileCells.Contains(cell))
					continue;
				cell.Column.Add(cell);
				NonVolatileCells.AddNoRow(cell);
			}
		}

		/// <summary>
		/// Makes the range one merged cell: the top-left cell spans it and the other cells are
		/// dropped.
		/// </summary>
		internal void MergeRange(CellsRange range)
		{
			Cell topLeft = range.TopLeft;
			foreach (Cell cell in range.GetNonEmptyCells().ToList())
			{
				if (cell == topLeft)
					continue;
				removeStoredCell(cell);
			}
			bool stored = NonVolatileCells.Contains(topLeft);
			if (stored)
				removeStoredCell(topLeft);
			else
				topLeft.SetNonVolatile();
			_cells.RemoveVolatileCell(topLeft);
			topLeft.RowSpan = range.RowSpan;
			topLeft.ColumnSpan = range.ColumnSpan;
			addStoredCell(topLeft);
		}

		private void removeStoredCell(Cell cell)
		{
			cell.Row.Remove(cell);
			cell.Column.Remove(cell);
			_cells.RemoveCellNoEvents(cell);
		}

		#endregion

		#region Extent

		/// <summary>
		/// The bottom-right corner of the used area.
		/// </summary>
		internal CellAddress BottomRight
		{
			get { return _bottomRight; }
			set { _bottomRight = value; }
		}

		/// <summary>
		/// The rightmost column index that holds a cell.
		/// </summary>
		internal int Right
		{
			get { return _right; }
			set { _right = value; }
		}

		/// <summary>
		/// The lowest row index that holds a cell.
		/// </summary>
		internal int Bottom
		{
			get { return _bottom; }
			set { _bottom = value; }
		}

		internal void ChangeBottomRight()
		{
			NotifyPropertyChanged("BottomRight");
		}

		/// <summary>
		/// The used area is measured again from the stored cells.
		/// </summary>
		internal void InvalidateBottomRight()
		{
			int row = 0;
			int column = 0;
			foreach (Cell cell in NonVolatileCells)
			{
				CellAddress corner = cell.GetBottomRight();
				row = Math.Max(row, corner.Row);
				column = Math.Max(column, corner.Column);
			}
			_bottomRight = new CellAddress(row, column);
			_bottom = row;
			_right = column;
			ChangeBottomRight();
		}

		#endregion

		#region Events

		internal event EventHandler<CellEventArgs> CellAdded
		{
			add { _cellAdded += value; }
			remove { _cellAdded -= value; }
		}

		/// <summary>
		/// Raised when a cell moved to another place; the arguments carry where it came from.
		/// </summary>
		public event EventHandler<CellMovedArgs> CellMoved
		{
			add { _cellMoved += value; }
			remove { _cellMoved -= value; }
		}

		/// <summary>
		/// Raised with the cell as sender when a cell's value changed.
		/// </summary>
		internal event EventHandler CellValueChanged;

		/// <summary>
		/// Like CellAdded, but the handler's owner is only held weakly, so listening does not keep
		/// it alive.
		/// </summary>
		internal void AddWeakCellAdded(EventHandler<CellEventArgs> handler)
		{
			_weakCellAdded.Add(handler);
		}

		internal void AddWeakCellMoved(EventHandler<CellMovedArgs> handler)
		{
			_weakCellMoved.Add(handler);
		}

		internal void OnCellAdded(Cell cell)
		{
			CellEventArgs args = new CellEventArgs(cell);
			EventHandler<CellEventArgs> handler = _cellAdded;
			if (handler != null)
				handler(this, args);
			_weakCellAdded.Raise(this, args);
		}

		internal void OnCellMoved(Cell cell, CellAddress origin)
		{
			CellMovedArgs args = new CellMovedArgs(cell, origin);
			EventHandler<CellMovedArgs> handler = _cellMoved;
			if (handler != null)
				handler(this, args);
			_weakCellMoved.Raise(this, args);
		}

		internal void NotifyValueChanged(Cell cell)
		{
			if (IsInitializing)
				return;
			EventHandler handler = CellValueChanged;
			if (handler != null)
				handler(cell, EventArgs.Empty);
		}

		/// <summary>
		/// True while the formulas of a loaded file are being set up; value changes are not
		/// reported meanwhile.
		/// </summary>
		internal bool IsInitializing { get; set; }

		/// <summary>
		/// Counts changes that views redraw for but that no property reports, such as comments.
		/// </summary>
		internal int Generation
		{
			get { return _generation; }
		}

		internal void IncrementGeneration()
		{
			_generation++;
			NotifyPropertyChanged("Generation");
		}

		/// <summary>
		/// Keeps event handlers whose owners are held weakly; handlers of collected owners are
		/// dropped when next raised.
		/// </summary>
		private class WeakHandlers<TArgs> where TArgs : EventArgs
		{
			private readonly List<KeyValuePair<WeakReference, MethodInfo>> _handlers = new List<KeyValuePair<WeakReference, MethodInfo>>();
			private readonly List<EventHandler<TArgs>> _static = new List<EventHandler<TArgs>>();

			public void Add(EventHandler<TArgs> handler)
			{
				if (handler.Target == null)
					_static.Add(handler);
				else
					_handlers.Add(new KeyValuePair<WeakReference, MethodInfo>(new WeakReference(handler.Target), handler.Method));
			}

			public void Raise(object sender, TArgs args)
			{
				foreach (EventHandler<TArgs> handler in _static.ToArray())
					handler(sender, args);
				foreach (KeyValuePair<WeakReference, MethodInfo> entry in _handlers.ToArray())
				{
					object target = entry.Key.Target;
					if (target == null)
					{
						_handlers.Remove(entry);
						continue;
					}
					entry.Value.Invoke(target, new object[] { sender, args });
				}
			}
		}

		#endregion

		#region Sizes

		/// <summary>
		/// Height in pixels of a row that has not been sized.
		/// </summary>
		internal double DefaultRowHeight
		{
			get { return _defaultRowHeight; }
			set
			{
				_defaultRowHeight = value;
				Rows.TruncateOffsets(0, value);
				Rows.RaiseLayoutChanged();
			}
		}

		/// <summary>
		/// Width in characters of a column that has not been sized.
		/// </summary>
		internal double DefaultCharacterWidth
		{
			get { return _defaultCharacterWidth ?? defaultCharacterWidth; }
		}

		/// <summary>
		/// Width in pixels of a column that has not been sized.
		/// </summary>
		internal double DefaultColumnWidth
		{
			get { return CharacterWidthToPixelWidth(DefaultCharacterWidth); }
			set
			{
				_defaultCharacterWidth = value / Workbook.MaximumDigitWidth;
				Columns.TruncateOffsets(0, value);
				Columns.RaiseLayoutChanged();
			}
		}

		/// <summary>
		/// A width in characters of the widest digit becomes pixels, padding included; at 7 pixels
		/// per digit 8.43 characters give 64 pixels.
		/// </summary>
		internal double CharacterWidthToPixelWidth(double characterWidth)
		{
			double digitWidth = Workbook.MaximumDigitWidth;
			return Math.Truncate((256 * characterWidth + Math.Truncate(128 / digitWidth)) / 256 * digitWidth);
		}

		internal FontMetrics FontMetrics
		{
			get
			{
				if (_fontMetrics == null)
					_fontMetrics = new FontMetrics();
				return _fontMetrics;
			}
		}

		/// <summary>
		/// The sheet starts out with the default row height and column width and A1 selected.
		/// </summary>
		internal void SetDefaults()
		{
			_defaultRowHeight = defaultRowHeightInPixels;
			_defaultCharacterWidth = null;
			View.ActiveCellPosition = new CellAddress(0, 0);
			View.Selection = new SingleCellRange(this, new CellAddress(0, 0));
		}

		#endregion

		#region View

		public SheetView View
		{
			get { return _view; }
			set
			{
				_view = value;
				NotifyPropertyChanged("View");
			}
		}

		/// <summary>
		/// The selected range; changing it can be undone.
		/// </summary>
		public Range Selection
		{
			get { return View.Selection; }
			set
			{
				Range old = View.Selection;
				if (old == value)
					return;
				if (old != null && Workbook.UndoEnabled)
				{
					using (CreateUndoScope("Selection"))
						Workbook.AddUndoUnit(new SetSelectionUndoUnit(old));
				}
				View.Selection = value;
				NotifyPropertyChanged("Selection");
			}
		}

		public Cell ActiveCell
		{
			get
			{
				CellAddress? position = View.ActiveCellPosition;
				return this[position ?? new CellAddress(0, 0)];
			}
			set
			{
				View.ActiveCellPosition = value == null ? (CellAddress?)null : value.Address;
				NotifyPropertyChanged("ActiveCell");
			}
		}

		public WorksheetPane TopLeftPane
		{
			get
			{
				if (_topLeftPane == null)
					_topLeftPane = new WorksheetPane(this);
				return _topLeftPane;
			}
		}

		public WorksheetPane TopRightPane
		{
			get
			{
				if (_topRightPane == null)
					_topRightPane = new WorksheetPane(this);
				return _topRightPane;
			}
		}

		public WorksheetPane BottomLeftPane
		{
			get
			{
				if (_bottomLeftPane == null)
					_bottomLeftPane = new WorksheetPane(this);
				return _bottomLeftPane;
			}
		}

		public WorksheetPane BottomRightPane
		{
			get
			{
				if (_bottomRightPane == null)
					_bottomRightPane = new WorksheetPane(this);
				return _bottomRightPane;
			}
		}

		/// <summary>
		/// The pane that has the focus; the top-left one until another is activated.
		/// </summary>
		public WorksheetPane ActivePane
		{
			get { return _activePane ?? TopLeftPane; }
			set
			{
				_activePane = value;
				NotifyPropertyChanged("ActivePane");
			}
		}

		/// <summary>
		/// The panes the view shows: one unless the view is split or frozen.
		/// </summary>
		internal IEnumerable<WorksheetPane> GetPanes()
		{
			yield return TopLeftPane;
			if (View.Pane == null)
				yield break;
			bool right = View.Pane.Width != null || View.Pane.ColumnCount != null;
			bool bottom = View.Pane.Height != null || View.Pane.RowCount != null;
			if (right)
				yield return TopRightPane;
			if (bottom)
				yield return BottomLeftPane;
			if (right && bottom)
				yield return BottomRightPane;
		}

		#endregion

		#region Content

		public ObservableCollection<Table> Tables
		{
			get { return _tables; }
		}

		/// <summary>
		/// Makes the range a table in the given style. Adding it can be undone.
		/// </summary>
		public Table AddTable(Range range, TableStyle style)
		{
			Table table = new Table(range);
			table.Id = nextTableId();
			table.Name = "Table" + table.Id;
			table.DisplayName = table.Name;
			table.Style = style;
			_tables.Add(table);
			table.HookEvents();
			if (Workbook.UndoEnabled)
			{
				using (CreateUndoScope(StringTable.TableStyle))
					Workbook.AddUndoUnit(new TableAddedUndoUnit(this, table));
			}
			return table;
		}

		public void RemoveTable(Table table)
		{
			if (!_tables.Remove(table))
				return;
			table.UnhookEvents();
			if (Workbook.UndoEnabled)
			{
				using (CreateUndoScope(StringTable.TableStyle))
					Workbook.AddUndoUnit(new TableRemovedUndoUnit(this, table));
			}
		}

		/// <summary>
		/// Table ids are unique in the whole workbook.
		/// </summary>
		private int nextTableId()
		{
			int id = 0;
			foreach (Worksheet worksheet in Workbook.Sheets.OfType<Worksheet>())
				foreach (Table table in worksheet.Tables)
					id = Math.Max(id, table.Id);
			return id + 1;
		}

		public ObservableCollection<ConditionalFormatting> ConditionalFormatting
		{
			get { return _conditionalFormatting; }
		}

		/// <summary>
		/// The pictures, charts and shapes placed on the sheet.
		/// </summary>
		public ObservableCollection<Drawing.Anchor> Anchors
		{
			get { return Drawing.Anchors; }
		}

		internal Drawing.Drawing Drawing
		{
			get
			{
				if (_drawing == null)
					_drawing = new Drawing.Drawing(this);
				return _drawing;
			}
		}

		/// <summary>
		/// The VML drawing that holds the shapes of cell comments.
		/// </summary>
		internal VmlDrawing LegacyVmlDrawing
		{
			get
			{
				if (_legacyVmlDrawing == null)
					_legacyVmlDrawing = new VmlDrawing();
				return _legacyVmlDrawing;
			}
		}

		public SheetProperties Properties { get; set; }

		public SheetProtection Protection { get; set; }

		/// <summary>
		/// Locked cells cannot be edited while the sheet is protected.
		/// </summary>
		internal bool IsProtected
		{
			get { return Protection != null && Protection.Sheet; }
		}

		public PrintOptions PrintOptions { get; set; }

		public PageMargins PageMargins { get; set; }

		public PageSetup PageSetup { get; set; }

		public HeaderFooter HeaderFooter { get; set; }

		public List<Break> RowBreaks
		{
			get { return _rowBreaks; }
		}

		public List<Break> ColumnBreaks
		{
			get { return _columnBreaks; }
		}

		public ExtensionElement Extension { get; set; }

		internal override IEnumerable<CustomSheetView> GetCustomSheetViews()
		{
			return _customSheetViews;
		}

		#endregion

		#region Ranges

		/// <summary>
		/// The range a label such as "B2:C5", "A:C", "3:4" or "Sheet2!A1" stands for, or null.
		/// </summary>
		internal Range GetRange(string label)
		{
			RangeReference reference = GetRangeReference(label);
			return reference == null ? null : reference.Range;
		}

		/// <summary>
		/// Parses a reference relative to this sheet. Several references separated by spaces, as
		/// in an sqref attribute, make one list. Text that is no reference gives null.
		/// </summary>
		internal RangeReference GetRangeReference(string label)
		{
			if (string.IsNullOrEmpty(label))
				return null;
			RangeReference result = null;
			foreach (string part in label.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				RangeReference reference = parseRangeReference(part);
				if (reference == null)
					return null;
				result = result == null ? reference : RangeListReference.Create(result, reference);
			}
			return result;
		}

		private RangeReference parseRangeReference(string text)
		{
			ExpressionParser parser = new ExpressionParser(this, null, false, CellReferenceMode.Dynamic);
			Expression expression = parser.Expression("=" + text);
			if (parser.Error != null || expression == null)
				return null;
			expression = ParenthesizedExpression.UnfoldedParenthesisExpression(expression);
			RangeReferenceExpression rangeExpression = expression as RangeReferenceExpression;
			if (rangeExpression != null)
				return rangeExpression.RangeReference;
			CellReferenceExpression cellExpression = expression as CellReferenceExpression;
			if (cellExpression != null)
				return new SingleCellRangeReference(cellExpression.CellReference);
			return null;
		}

		#endregion

		#region Undo and calculation

		internal UndoUnitScope CreateUndoScope(string name)
		{
			return Workbook.CreateUndoScope(name);
		}

		internal UndoUnitScope CreateUndoScope(ICompositeUndoUnit unit)
		{
			return Workbook.CreateUndoScope(unit);
		}

		internal UndoUnitScope CreateRangeUndoScope(Range range, CellProperty property)
		{
			return Workbook.CreateRangeUndoScope(range, property);
		}

		/// <summary>
		/// Every formula of the sheet is worked out again, those typed in manual mode parsed
		/// first; reading the values evaluates them in the order their references need.
		/// </summary>
		public void Calculate()
		{
			Calculate(new List<Worksheet> { this });
		}

		/// <summary>
		/// The formulas typed in manual mode on all the sheets are parsed, as one undo step, before
		/// any formula is worked out, so a formula that refers to another sheet's reads it computed.
		/// </summary>
		internal static void Calculate(List<Worksheet> worksheets)
		{
			List<Cell> typed = worksheets.SelectMany(w => w.GetCells()).Where(c => c.Expression == null && c.FormulaWithoutEqual != null).ToList();
			using (typed.Count == 0 ? null : worksheets[0].CreateUndoScope(StringTable.Formula))
				foreach (Cell cell in typed)
					cell.ParseTypedFormula();
			List<Cell> formulas = worksheets.SelectMany(w => w.GetCells()).Where(c => c.Expression != null).ToList();
			foreach (Cell cell in formulas)
				cell.InvalidateExpression();
			foreach (Cell cell in formulas)
			{
				object value = cell.Value;
			}
		}

		#endregion

		#region Worksheet part

		internal override string UriPrefix
		{
			get { return "/xl/worksheets/sheet"; }
		}

		internal override string ContentType
		{
			get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml"; }
		}

		internal override string RelationshipType
		{
			get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet"; }
		}

		private const string drawingRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing";
		private const string commentsRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";
		private const string tableRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/table";

		/// <summary>
		/// The children come in the order the schema gives them; those this model does not keep
		/// are skipped.
		/// </summary>
		internal override void ReadXmlCore(ReadContext context)
		{
			context.AddData<Worksheet>(this);
			using (ReadContext c = context.Read("worksheet"))
			{
				Properties = c.ReadOptionalElement<SheetProperties>("sheetPr");
				c.WarnIf("dimension");
				if (c.ReaderLocalName == "sheetViews")
				{
					using (ReadContext views = c.Read("sheetViews"))
					{
						while (views.ReaderLocalName == "sheetView")
						{
							SheetView view = new SheetView(this);
							((IOfficeXmlSerializable)view).ReadXml(views);
							_view = view;
						}
						views.WarnIf("extLst");
					}
				}
				readSheetFormat(c);
				while (c.ReaderLocalName == "cols")
					Columns.ReadXml(c);
				readSheetData(c);
				c.WarnIf("sheetCalcPr");
				Protection = c.ReadOptionalElement<SheetProtection>("sheetProtection");
				c.WarnIf("protectedRanges", "scenarios", "autoFilter", "sortState", "dataConsolidate");
				_customSheetViews.Clear();
				_customSheetViews.AddRange(c.ReadElements<CustomSheetView>("customSheetViews", "customSheetView"));
				readMergeCells(c);
				c.WarnIf("phoneticPr");
				while (c.ReaderLocalName == "conditionalFormatting")
				{
					try
					{
						_conditionalFormatting.Add(c.ReadElement<ConditionalFormatting>());
					}
					catch (IgnoreElementException)
					{
					}
				}
				c.WarnIf("dataValidations");
				readHyperlinks(c);
				PrintOptions = c.ReadOptionalElement<PrintOptions>("printOptions");
				PageMargins = c.ReadOptionalElement<PageMargins>("pageMargins");
				PageSetup = c.ReadOptionalElement<PageSetup>("pageSetup");
				HeaderFooter = c.ReadOptionalElement<HeaderFooter>("headerFooter");
				_rowBreaks.Clear();
				_rowBreaks.AddRange(c.ReadOptionalListElement<Break>("rowBreaks", "brk"));
				_columnBreaks.Clear();
				_columnBreaks.AddRange(c.ReadOptionalListElement<Break>("colBreaks", "brk"));
				c.WarnIf("customProperties", "cellWatches", "ignoredErrors", "smartTags");
				if (c.ReaderLocalName == "drawing")
				{
					using (ReadContext drawingContext = c.Read("drawing"))
					using (ReadContext target = drawingContext.OpenRelatedContext(drawingContext.GetString(OfficeConstants.RelationshipNamespace + "id"), SpreadsheetConstants.SpreadsheetDrawingNamespace.NamespaceUri))
					{
						target.AddData<Worksheet>(this);
						_drawing = target.ReadElement(() => new Drawing.Drawing(this));
					}
				}
				_legacyVmlDrawing = LegacyDrawingHelper.ReadOptionalVmlElementAs(c, "legacyDrawing");
				readComments(c);
				c.WarnIf("legacyDrawingHF", "picture", "oleObjects", "controls", "webPublishItems");
				readTables(c);
				Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
			}
		}

		private void readSheetFormat(ReadContext c)
		{
			if (c.ReaderLocalName != "sheetFormatPr")
				return;
			using (ReadContext format = c.Read("sheetFormatPr"))
			{
				_defaultCharacterWidth = format.GetOptionalDouble("defaultColWidth");
				double? rowHeight = format.GetOptionalDouble("defaultRowHeight");
				if (rowHeight != null)
					_defaultRowHeight = PointsToPixelConverter.ToPixel(rowHeight.Value);
			}
		}

		/// <summary>
		/// Rows are read with their cells; row outline levels are turned into groups as they
		/// come.
		/// </summary>
		private void readSheetData(ReadContext c)
		{
			using (ReadContext data = c.Read("sheetData"))
			{
				GroupBuilderStack groupBuilder = new GroupBuilderStack(_rootRowGroup, (parent, first, next) => new RowGroup(parent, (Row)first, (Row)next));
				int previousIndex = -1;
				while (data.ReaderLocalName == "row")
				{
					Row.RowAttributes attributes = new Row.RowAttributes();
					ReadContext rowContext = attributes.ReadAttribute(data, previousIndex, this);
					Row row = Rows[attributes.Index];
					attributes.Apply(row, groupBuilder);
					row.ReadXml(data, previousIndex, rowContext);
					registerReadCells(row);
					previousIndex = attributes.Index;
				}
				groupBuilder.Close();
			}
			InvalidateBottomRight();
		}

		private void readMergeCells(ReadContext c)
		{
			if (c.ReaderLocalName != "mergeCells")
				return;
			using (ReadContext merges = c.Read("mergeCells"))
			{
				while (merges.ReaderLocalName == "mergeCell")
				{
					using (ReadContext merge = merges.Read("mergeCell"))
					{
						Range range = GetRange(merge.GetString("ref"));
						CellsRange cells = range as CellsRange;
						if (cells != null)
							MergeRange(cells);
					}
				}
			}
		}

		/// <summary>
		/// A hyperlink goes to an address outside (through a relationship) or to a place in the
		/// workbook (its location).
		/// </summary>
		private void readHyperlinks(ReadContext c)
		{
			if (c.ReaderLocalName != "hyperlinks")
				return;
			using (ReadContext links = c.Read("hyperlinks"))
			{
				while (links.ReaderLocalName == "hyperlink")
				{
					Hyperlink link = new Hyperlink();
					string reference;
					using (ReadContext l = links.Read("hyperlink"))
					{
						reference = l.GetString("ref");
						string id = l.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
						if (id != null)
							link.Address = c.Part.GetRelationship(id).TargetUri.OriginalString;
						link.Location = l.GetOptionalString("location");
						link.ToolTip = l.GetOptionalString("tooltip");
						link.Display = l.GetOptionalString("display");
					}
					Range range = GetRange(reference);
					if (range != null)
						range.TopLeft.Hyperlink = link;
				}
			}
		}

		/// <summary>
		/// The comments part: its authors, then each comment's cell, author and text. A comment
		/// keeps the note shape of its cell from the legacy drawing.
		/// </summary>
		private void readComments(ReadContext c)
		{
			foreach (PackageRelationship relationship in c.Part.GetRelationshipsByType(commentsRelationship).ToList())
			using (ReadContext part = c.OpenRelatedContext(relationship, SpreadsheetConstants.SpreadsheetNamespaceUri))
			using (ReadContext comments = part.Read("comments"))
			{
				List<string> authors = new List<string>();
				using (ReadContext a = comments.Read("authors"))
					while (a.ReaderLocalName == "author")
						authors.Add(a.ReadElementString("author"));
				using (ReadContext list = comments.Read("commentList"))
					while (list.ReaderLocalName == "comment")
						using (ReadContext comment = list.Read("comment"))
						{
							Cell cell = GetRange(comment.GetString("ref")).TopLeft;
							string author = authors[comment.GetInteger("authorId")];
							RichTextParagraph text = comment.ReadElementAs<RichTextParagraph>("text");
							Vml.Shape shape = LegacyVmlDrawing.Items.OfType<Vml.Shape>().FirstOrDefault(sh => isNoteOf(sh, cell));
							cell.Comment = new Comment(cell, shape, author, text);
						}
			}
		}

		private static bool isNoteOf(Vml.Shape shape, Cell cell)
		{
			Vml.Spreadsheet.ClientData data = shape.GetElement<Vml.Spreadsheet.ClientData>();
			return data != null && data.ObjectType == Vml.ObjectType.Note && data.Row == cell.Row.Index && data.Column == cell.Column.Index;
		}

		/// <summary>
		/// Each comment is written to the comments part, and its note shape, of the text box
		/// shape type, to the legacy drawing.
		/// </summary>
		private void writeComments(WriteContext c)
		{
			List<Cell> commented = GetCells().Where(cell => cell.Comment != null).ToList();
			if (commented.Count == 0)
				return;
			Vml.ShapeType noteType = LegacyVmlDrawing.Items.OfType<Vml.ShapeType>().FirstOrDefault();
			if (noteType == null)
			{
				noteType = new Vml.ShapeType { Id = "_x0000_t202", Path = "m,l,21600r21600,l21600,xe" };
				LegacyVmlDrawing.Items.Insert(0, noteType);
			}
			List<string> authors = commented.Select(cell => cell.Comment.Author).Distinct().ToList();
			using (RelatedWriteContext part = c.CreateRelatedContext(SpreadsheetConstants.Spreadsheet, c.GetAvailableUri("/xl/comments{0}.xml"), commentsRelationship, "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml"))
			using (WriteContext comments = part.Write("comments"))
			{
				using (WriteContext a = comments.Write("authors"))
					foreach (string author in authors)
						a.WriteElementString("author", author);
				using (WriteContext list = comments.Write("commentList"))
					foreach (Cell cell in commented)
					{
						cell.Comment.AdjustShape(noteType);
						using (WriteContext comment = list.Write("comment"))
						{
							comment.SetString("ref", cell.Address.Label);
							comment.SetInteger("authorId", authors.IndexOf(cell.Comment.Author));
							comment.WriteElementAs(cell.Comment.Text ?? new RichTextParagraph(), "text");
						}
					}
			}
		}

		private void readTables(ReadContext c)
		{
			if (c.ReaderLocalName != "tableParts")
				return;
			using (ReadContext parts = c.Read("tableParts"))
			{
				while (parts.ReaderLocalName == "tablePart")
				{
					string id;
					using (ReadContext part = parts.Read("tablePart"))
						id = part.GetString(OfficeConstants.RelationshipNamespace + "id");
					using (ReadContext tableContext = c.OpenRelatedContext(id, SpreadsheetConstants.SpreadsheetNamespaceUri))
					{
						tableContext.AddData<Worksheet>(this);
						Table table = tableContext.ReadElement(() => new Table());
						_tables.Add(table);
						table.HookEvents();
					}
				}
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			context.SetData(typeof(Worksheet), this);
			using (WriteContext c = context.Write("worksheet"))
			{
				c.DeclareNamespace("r", OfficeConstants.RelationshipNamespace.NamespaceUri);
				c.WriteOptionalElement(Properties);
				using (WriteContext dimension = c.Write("dimension"))
					dimension.SetString("ref", new RangeAddress(new CellAddress(0, 0), BottomRight).Label);
				using (WriteContext views = c.Write("sheetViews"))
					views.WriteElement(View);
				using (WriteContext format = c.Write("sheetFormatPr"))
				{
					if (_defaultCharacterWidth != null)
						format.SetDouble("defaultColWidth", _defaultCharacterWidth.Value);
					format.SetDouble("defaultRowHeight", PointsToPixelConverter.ToPoint(DefaultRowHeight));
				}
				((IOfficeXmlSerializable)Columns).WriteXml(c);
				using (WriteContext data = c.Write("sheetData"))
				{
					foreach (Row row in Rows)
						row.WriteXml(data);
				}
				c.WriteOptionalElement(Protection);
				c.WriteOptionalElementList<CustomSheetView>(_customSheetViews, "customSheetViews");
				writeMergeCells(c);
				foreach (ConditionalFormatting formatting in _conditionalFormatting)
					c.WriteElement(formatting);
				writeHyperlinks(c);
				c.WriteOptionalElement(PrintOptions);
				c.WriteOptionalElement(PageMargins);
				c.WriteOptionalElement(PageSetup);
				c.WriteOptionalElement(HeaderFooter);
				PageBreaks.WriteBreaks(_rowBreaks, c, "rowBreaks");
				PageBreaks.WriteBreaks(_columnBreaks, c, "colBreaks");
				if (_drawing != null && _drawing.Anchors.Count > 0)
				{
					using (WriteContext drawingContext = c.Write("drawing"))
					using (RelatedWriteContext target = drawingContext.CreateRelatedContext(SpreadsheetConstants.SpreadsheetDrawingNamespace, drawingContext.GetAvailableUri("/xl/drawings/drawing{0}.xml"), drawingRelationship, "application/vnd.openxmlformats-officedocument.drawing+xml"))
					{
						target.WriteElement(_drawing);
						drawingContext.SetString(OfficeConstants.RelationshipNamespace + "id", target.Relationship.Id);
					}
				}
				writeComments(c);
				if (_legacyVmlDrawing != null && _legacyVmlDrawing.Items.Count > 0)
					LegacyDrawingHelper.WriteOptionalVmlElementAs(_legacyVmlDrawing, c, "legacyDrawing");
				writeTables(c);
				c.WriteOptionalElement(Extension);
			}
		}

		private void writeMergeCells(WriteContext c)
		{
			List<Cell> merged = GetCells().Where(cell => cell.HasSpan).ToList();
			if (merged.Count == 0)
				return;
			using (WriteContext merges = c.Write("mergeCells"))
			{
				merges.SetInteger("count", merged.Count);
				foreach (Cell cell in merged)
				{
					using (WriteContext merge = merges.Write("mergeCell"))
						merge.SetString("ref", cell.GetRangeAddress().Label);
				}
			}
		}

		private void writeHyperlinks(WriteContext c)
		{
			List<Cell> linked = GetCells().Where(cell => cell.Hyperlink != null).ToList();
			if (linked.Count == 0)
				return;
			using (WriteContext links = c.Write("hyperlinks"))
			{
				foreach (Cell cell in linked)
				{
					Hyperlink link = cell.Hyperlink;
					using (WriteContext l = links.Write("hyperlink"))
					{
						l.SetString("ref", cell.Label);
						if (link.Address != null)
						{
							string id = c.CreateExternalRelationship(link.Address, OfficeConstants.HyperlinkRelationshipType).Id;
							l.SetString(OfficeConstants.RelationshipNamespace + "id", id);
						}
						l.SetOptionalString("location", link.Location);
						l.SetOptionalString("tooltip", link.ToolTip);
						l.SetOptionalString("display", link.Display);
					}
				}
			}
		}

		private void writeTables(WriteContext c)
		{
			if (_tables.Count == 0)
				return;
			TableCounter counter = c.GetData<TableCounter>();
			using (WriteContext parts = c.Write("tableParts"))
			{
				parts.SetInteger("count", _tables.Count);
				foreach (Table table in _tables)
				{
					if (counter != null)
						table.Id = counter.Next();
					using (WriteContext part = parts.Write("tablePart"))
					using (RelatedWriteContext target = part.CreateRelatedContext(null, SpreadsheetConstants.SpreadsheetNamespaceUri, part.GetAvailableUri("/xl/tables/table{0}.xml"), tableRelationship, "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml"))
					{
						target.WriteElement(table);
						part.SetString(OfficeConstants.RelationshipNamespace + "id", target.Relationship.Id);
					}
				}
			}
		}

		#endregion

		#region Older XML format

		/// <summary>
		/// Reads a Worksheet element: its name, the columns and rows of its Table, and the merged
		/// ranges, which are made once all cells are read.
		/// </summary>
		void IOffice2003XmlSerializable.ReadXmlSpreadsheet(ReadContext context)
		{
			using (ReadContext c = context.Read("Worksheet"))
			{
				Name = c.GetString(c.Namespace + "Name");
				c.AddData<Worksheet>(this);
				CellMerger merger = new CellMerger();
				c.AddData<CellMerger>(merger);
				if (c.ReaderLocalName == "Names")
					c.EatForNow("Names");
				if (c.ReaderLocalName == "Table")
				{
					using (ReadContext table = c.Read("Table"))
					{
						double? rowHeight = table.GetOptionalDouble(table.Namespace + "DefaultRowHeight");
						if (rowHeight != null)
							_defaultRowHeight = PointsToPixelConverter.ToPixel(rowHeight.Value);
						((IOffice2003XmlSerializable)Columns).ReadXmlSpreadsheet(table);
						int nextRow = 0;
						while (table.ReaderLocalName == "Row")
						{
							Row row = new Row(this);
							row.ReadXml2003(table, nextRow);
							Rows.Add(row);
							registerReadCells(row);
							nextRow = row.Index + 1;
						}
					}
				}
				while (c.ReaderLocalName != null)
					c.EatForNow(c.ReaderLocalName);
				merger.MergeWorksheet(this);
			}
			InvalidateBottomRight();
		}

		#endregion

		#region IWorksheet

		T Extensibility.IWorksheet.ChangeType<T>(object value)
		{
			return Workbook.ChangeType<T>(value);
		}

		/// <summary>
		/// The workbook side of the INFO function.
		/// </summary>
		object Extensibility.IWorksheet.Info(string type)
		{
			switch ((type ?? "").ToLowerInvariant())
			{
				case "directory":
					string file = Workbook.Document.FileName;
					return string.IsNullOrEmpty(file) ? (object)Errors.NaError : System.IO.Path.GetDirectoryName(file) + System.IO.Path.DirectorySeparatorChar;
				case "numfile":
					return (double)Workbook.Sheets.Count;
				case "origin":
					return "$A:$A$1";
				case "osversion":
					return Environment.OSVersion.VersionString;
				case "recalc":
					return Workbook.CalculationProperties.CalculationMode == CalculationMode.Manual ? "Manual" : "Automatic";
				case "system":
					return "pcdos";
				default:
					return Errors.ValueError;
			}
		}

		object Extensibility.IWorksheet.CreateHyperlink(string location, string friendlyName)
		{
			return new Hyperlink { Address = location, Display = friendlyName ?? location };
		}

		/// <summary>
		/// The range the text names, as INDIRECT reads it; #REF! when it names none.
		/// </summary>
		object Extensibility.IWorksheet.GetRange(string referenceText, bool a1)
		{
			Range range;
			if (a1)
			{
				range = GetRange(referenceText);
			}
			else
			{
				ExpressionParser parser = new ExpressionParser(this, null, false, CellReferenceMode.Dynamic, CellNamingConventions.R1C1NamingConvention);
				Expression expression = parser.Expression("=" + referenceText);
				RangeReferenceExpression rangeExpression = expression as RangeReferenceExpression;
				CellReferenceExpression cellExpression = expression as CellReferenceExpression;
				if (rangeExpression != null)
					range = rangeExpression.RangeReference.Range;
				else if (cellExpression != null)
					range = new SingleCellRange(cellExpression.CellReference.Cell);
				else
					range = null;
			}
			if (range == null)
				return Errors.RefError;
			return range;
		}

		Extensibility.IRange Extensibility.IWorksheet.CreateRange(Extensibility.ICell cell1, Extensibility.ICell cell2)
		{
			return CellsRange.Create(this, new RangeAddress(((Cell)cell1).Address, ((Cell)cell2).Address));
		}

		Extensibility.IWorkbook Extensibility.IWorksheet.Workbook
		{
			get { return Workbook; }
		}

		/// <summary>
		/// The text of a cell address, as ADDRESS gives it. Row and column are one-based; abs 1
		/// locks both, 2 the row, 3 the column, 4 neither.
		/// </summary>
		object Extensibility.IWorksheet.Address(int row, int column, int abs, bool a1, string sheetText)
		{
			if (row < 1 || column < 1 || abs < 1 || abs > 4)
				return Errors.ValueError;
			bool lockRow = abs == 1 || abs == 2;
			bool lockColumn = abs == 1 || abs == 3;
			CellReferenceToken token = new CellReferenceToken(row - 1, lockRow, column - 1, lockColumn);
			CellNamingConvention convention = a1 ? CellNamingConventions.A1NamingConvention : CellNamingConventions.R1C1NamingConvention;
			string text = a1 ? convention.GetText(token) : r1c1Text(row, column, lockRow, lockColumn);
			if (!string.IsNullOrEmpty(sheetText))
				text = GetSafeName(sheetText) + "!" + text;
			return text;
		}

		/// <summary>
		/// R1C1 text as ADDRESS gives it: a locked part is absolute, an unlocked one is written as
		/// an offset in brackets.
		/// </summary>
		private static string r1c1Text(int row, int column, bool lockRow, bool lockColumn)
		{
			string text = lockRow ? "R" + row.ToString(CultureInfo.InvariantCulture) : "R[" + row.ToString(CultureInfo.InvariantCulture) + "]";
			text += lockColumn ? "C" + column.ToString(CultureInfo.InvariantCulture) : "C[" + column.ToString(CultureInfo.InvariantCulture) + "]";
			return text;
		}

		Extensibility.ICell Extensibility.IWorksheet.GetCell(int row, int column)
		{
			return this[row, column];
		}

		#endregion
	}
}
