/*
 * Models one worksheet cell: its value, an optional formula expression, a shared style record and
 * rarely used data kept in a side object created on demand. Values pass through the Value setter,
 * which normalizes them, records undo, raises change events and triggers recalculation. Formulas
 * are parsed into expressions; the cell then registers itself as a dependent of each precedent so
 * the dependency graph can call back into ChainRecalc and ProcessChange. Style setters clone the
 * current record, change one property and store the result through SetStyleRecord. Cells can also
 * begin as volatile placeholders that stabilize promotes into the worksheet, and are read from and
 * written to two spreadsheet XML formats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Office.Core;
using Office.Spreadsheet.Collections;
using Office.Spreadsheet.Expressions;
using Office.Spreadsheet.Extensibility;
using Office.Spreadsheet.Office2003;
using Office.Spreadsheet.Parsing;
using Expression = Office.Spreadsheet.Expressions.Expression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Reflection;
using Office.Core.Serialization;
using Office.Spreadsheet.Functions;
using Office.Drawing.Internals;

namespace Office.Spreadsheet {

	#region cell

	/// <summary>
	/// A single worksheet cell that acts as a node in the recalculation graph, raises
	/// PropertyChanged for its bound properties, and exposes itself through the extensibility ICell
	/// and ICellEnumerator interfaces.
	/// </summary>
	public class Cell : IDependencyNode, INotifyPropertyChanged, ICellEnumerator, ICell {

		#region fields

		/// <summary>
		/// Side storage for data most cells never have (table, spans, comment, hyperlink, rich
		/// text, typed formula text, dependents, conditional formatting). The cell drops the whole
		/// object again once IsDefault reports that every field is back to its default value.
		/// </summary>
		class ExtraCellData {

			public Table Table;

			/// <summary>
			/// Created only when one of the conditional formatting properties is set to a non-null
			/// value, and released again once all of those properties are null.
			/// </summary>
			private ConditionalFormattingInformation ConditionalFormattingInformation;

			public RichTextParagraph Paragraph;

			/// <summary>
			/// Merge spans start at 1, meaning the cell covers only itself; IsDefault treats any
			/// other value as data worth keeping.
			/// </summary>
			public int RowSpan;
			public int ColumnSpan;

			public Hyperlink hl;

			public Comment Comment;

			/// <summary>
			/// Formula text typed while calculation is manual, stored without its leading '=' and
			/// not yet parsed into an expression.
			/// </summary>
			public string FormulaWithoutEqual;

			/// <summary>
			/// Created lazily by Dependencies; HasDependents tests only that the list exists, so it
			/// stays true after the list has been emptied until the side data is dropped.
			/// </summary>
			private HashListNoDuplicate<IDependencyNode> _dependencies;

			private HashListNoDuplicate<RangeNodeBase> rangeDependencies;

			public ExtraCellData() {
				RowSpan = 1;
				ColumnSpan = 1;
			}

			public DataBarInformation DataBar {
				get {
					// Reading never creates the conditional formatting object, so a getter call
					// cannot keep the side data alive.
					if (ConditionalFormattingInformation == null) {
						return null;
					}
					return ConditionalFormattingInformation.DataBar;
				}
				set {
					// A non-null value creates the holder if needed; a null value clears the field
					// and then discards the holder if nothing else in it remains set.
					if (value != null) {
						EnsureConditionalInformation().DataBar = value;
						return;
					}
					if (ConditionalFormattingInformation != null) {
						ConditionalFormattingInformation.DataBar = value;
						ForgetConditionFormattingInformation();
					}
				}
			}

			/// <summary>
			/// Only called after a field was cleared, so ConditionalFormattingInformation is
			/// non-null here.
			/// </summary>
			private void ForgetConditionFormattingInformation() {
				if (ConditionalFormattingInformation.IsDefault) {
					ConditionalFormattingInformation = null;
				}
			}

			ConditionalFormattingInformation EnsureConditionalInformation() {
				if (ConditionalFormattingInformation == null) {
					ConditionalFormattingInformation = new ConditionalFormattingInformation();
				}
				return ConditionalFormattingInformation;
			}

			public ColorScaleInformation ColorScale {
				get {
					if (ConditionalFormattingInformation == null) {
						return null;
					}
					return ConditionalFormattingInformation.ColorScale;
				}
				set {
					if (value != null) {
						EnsureConditionalInformation().ColorScale = value;
						return;
					}
					if (ConditionalFormattingInformation != null) {
						ConditionalFormattingInformation.ColorScale = value;
						ForgetConditionFormattingInformation();
					}
				}
			}

			public DifferentialStyleRecord DifferentialStyleRecord {
				get {
					if (ConditionalFormattingInformation == null) {
						return null;
					}
					return ConditionalFormattingInformation.DifferentialStyleRecord;
				}
				set {
					if (value != null) {
						this.EnsureConditionalInformation().DifferentialStyleRecord = value;
						return;
					}
					if (this.ConditionalFormattingInformation != null) {
						this.ConditionalFormattingInformation.DifferentialStyleRecord = value;
						this.ForgetConditionFormattingInformation();
					}
				}
			}

			/// <summary>
			/// Re-applies the cell's conditional formatting after a value change; the owner
			/// argument is not read.
			/// </summary>
			public void OnCellChanged(Cell owner) {
				if (ConditionalFormatting == null) {
					return;
				}
				this.ConditionalFormatting.Apply();
			}

			public ConditionalFormatting ConditionalFormatting {
				get {
					if (ConditionalFormattingInformation == null) {
						return null;
					}
					return ConditionalFormattingInformation.ConditionalFormatting;
				}
				set {
					if (value != null) {
						EnsureConditionalInformation().ConditionalFormatting = value;
						return;
					}
					if (ConditionalFormattingInformation != null) {
						ConditionalFormattingInformation.ConditionalFormatting = value;
						ForgetConditionFormattingInformation();
					}
				}
			}

			/// <summary>
			/// True once the list has been created, even if it is empty now.
			/// </summary>
			public bool HasDependents {
				get {
					return _dependencies != null;
				}
			}

			/// <summary>
			/// Lazily creates the list, so merely reading this property makes the side data
			/// non-default until the list is emptied and dropped.
			/// </summary>
			public HashListNoDuplicate<IDependencyNode> Dependencies {
				get {
					if (_dependencies == null) {
						_dependencies = new HashListNoDuplicate<IDependencyNode>();
					}
					return _dependencies;
				}
			}

			/// <summary>
			/// Holds the range nodes among the cell's precedents, as recorded by AddDependents.
			/// </summary>
			public HashListNoDuplicate<RangeNodeBase> RangeDependencies {
				get {
					if (rangeDependencies == null) {
						rangeDependencies = new HashListNoDuplicate<RangeNodeBase>();
					}
					return rangeDependencies;
				}
			}

			/// <summary>
			/// Discards the list outright rather than emptying it, so a following IsDefault check
			/// can succeed.
			/// </summary>
			public void ForgetRangeDependencies() {
				rangeDependencies = null;
			}

			/// <summary>
			/// Empty dependency lists count as default, so removing the last dependent lets the
			/// cell discard its side data.
			/// </summary>
			public bool IsDefault {
				get {
					return Table == null
						&& ColorScale == null
						&& DataBar == null
						&& DifferentialStyleRecord == null
						&& ConditionalFormatting == null
						&& FormulaWithoutEqual == null
						&& RowSpan == 1
						&& ColumnSpan == 1
						&& hl == null
						&& Comment == null
						&& (_dependencies == null || _dependencies.Count == 0)
						&& (rangeDependencies == null || rangeDependencies.Count == 0)
						&& Paragraph == null;
				}
			}

			/// <summary>
			/// Drops data bar, color scale, differential style and conditional formatting together
			/// in one step.
			/// </summary>
			internal void ResetConditionalFormattingInformation() {
				ConditionalFormattingInformation = null;
			}
		}

		/// <summary>
		/// Property name raised whenever the displayed text may have changed.
		/// </summary>
		const string FormattedValueName = "FormattedValue";
		/// <summary>
		/// Null for most cells; created by ExtraData and released by ForgetExtraData.
		/// </summary>
		private ExtraCellData _extraData;

		private Row _row;
		private Column _column;

		/// <summary>
		/// Sentinel marking a value that must be recomputed from the expression on next read; it is
		/// private and compared by reference, so no stored cell value can equal it.
		/// </summary>
		static readonly object notCalculatedValue = new StringBuilder("needs calculate");
		/// <summary>
		/// Holds the cell's current value, the not-calculated sentinel, or a VolativeValue marker
		/// for placeholder cells.
		/// </summary>
		private object _value;

		private StyleRecord _styleRecord;

		/// <summary>
		/// Parsed formula, or null for a plain value; constant input never stays here because
		/// SetExpressionRecalc turns it into a value.
		/// </summary>
		private Expression _expression;

		/// <summary>
		/// Element name for a cell in SpreadsheetML.
		/// </summary>
		const string xmlName = "c";

		#endregion fields

		#region methods

		Office.Spreadsheet.Extensibility.IRange ICellEnumerator.ToRange() {
			return ToRange();
		}

		/// <summary>
		/// Stabilizes first so a volatile placeholder is promoted into the worksheet before it
		/// starts holding dependents; a node already in the list is not added twice.
		/// </summary>
		internal void AddDependent(IDependencyNode n) {
			stabilize();
			HashListNoDuplicate<IDependencyNode> deps = ExtraData.Dependencies;
			if (deps.Contains(n))
				return;
			deps.Add(n);
		}

		/// <summary>
		/// Does nothing when no dependent list exists, which avoids creating side data only to
		/// remove from it; afterwards the side data is discarded if removal left it at defaults.
		/// </summary>
		void removeDependent(IDependencyNode n) {
			if (!ExtraData.HasDependents)
				return;
			ExtraData.Dependencies.Remove(n);
			ForgetExtraData();
		}

		/// <summary>
		/// Iterator that yields nothing when the cell has no side data or no dependent list,
		/// without allocating either.
		/// </summary>
		internal IEnumerable<IDependencyNode> GetDependents() {
			if (_extraData != null && _extraData.HasDependents) {
				foreach (IDependencyNode d in _extraData.Dependencies) {
					yield return d;
				}
			}
		}

		IEnumerable<IDependencyNode> IDependencyNode.Dependents() {
			return GetDependents();
		}

		/// <summary>
		/// Recalculates and reports whether the value actually changed; for example a result going
		/// from 3.0 to 3.0 returns false.
		/// </summary>
		bool IDependencyNode.ProcessChange() {
			object oldValue = Value;
			ChainRecalc();
			object newValue = Value;
			return !object.Equals(oldValue, newValue);
		}

		/// <summary>
		/// Cells without an expression keep their value. The result is stored raw, bypassing the
		/// Value setter, so no undo unit is recorded and the expression is not cleared; the date
		/// format and notifications are applied afterwards.
		/// </summary>
		internal void ChainRecalc() {
			if (Expression == null)
				return;
			object value = Expression.GetNormalizedValue(new CellEvaluationContext(this));
			setRawValue(value);
			CellFormatter.ApplyDateFormat(this, value);
			onValueChanged();
			// Alignment is raised because the default horizontal alignment depends on the value's
			// type.
			notifyRecordPropertyChanged(CellProperty.HorizontalAlignment);
		}

		void IDependencyNode.ChainRecalc() {
			ChainRecalc();
		}

		void IDependencyNode.AddDependent(IDependencyNode node) {
			AddDependent(node);
		}

		void IDependencyNode.RemoveDependent(IDependencyNode node) {
			removeDependent(node);
		}

		/// <summary>
		/// Requires a non-null expression. Precedents are collected into a set first so a node
		/// referenced twice, e.g. A1 in =A1+A1, is registered only once; range nodes are also
		/// remembered in RangeDependencies.
		/// </summary>
		internal void AddDependents() {
			Hashset<IDependencyNode> dependencies = new Hashset<IDependencyNode>(_expression.GetPrecedents(new CellEvaluationContext(this)));
			foreach (IDependencyNode n in dependencies) {
				n.AddDependent(this);
				if (n is RangeNodeBase) {
					ExtraData.RangeDependencies.Add((RangeNodeBase)n);
				}
			}
		}

		/// <summary>
		/// Creates new extra data for this cell if needed.
		/// </summary>
		ExtraCellData ExtraData {
			get {
				if (!HasExtraData)
					_extraData = new ExtraCellData();
				return _extraData;
			}
		}

		/// <summary>
		/// Removes extra cell data if all fields contain default values.
		/// </summary>
		void ForgetExtraData() {
			// Called after a field is reset; it frees the side data only when every field is back
			// to its default.
			if (_extraData != null)
				if (_extraData.IsDefault)
					_extraData = null;
		}

		bool HasExtraData {
			get {
				return _extraData != null;
			}
		}

		/// <summary>
		/// With side data present, its stored table is returned, even if that is null. Otherwise
		/// only volatile placeholders search the worksheet's tables for a range containing the
		/// cell; a non-volatile cell without side data has no table.
		/// </summary>
		internal Table Table {
			get {
				if (HasExtraData)
					return ExtraData.Table;
				if (!IsVolatile)
					return null;
				foreach (Table table in this.Worksheet.Tables) {
					if (table.Range.Contains(this))
						return table;
				}
				return null;
			}
			set {
				// Clearing never allocates side data; the old table's Style events are unhooked
				// before the reference is dropped.
				if (value == null) {
					if(_extraData!=null) {
						if (_extraData.Table != null) {
							UnregisterTableEvents(_extraData.Table);
						}
						_extraData.Table = value;
						ForgetExtraData();
						NotifyDifferentialStyleRecordChanged();
					}
				} else {
					// Assigning the table already stored returns early, so its event handler is
					// not attached twice.
					if (ExtraData.Table == value)
						return;
					if (_extraData.Table != null) {
						UnregisterTableEvents(_extraData.Table);
					}
					ExtraData.Table = value;
					RegisterTableEvents(_extraData.Table);
					NotifyDifferentialStyleRecordChanged();
				}
			}
		}

		private void RegisterTableEvents(INotifyPropertyChanged table) {
			table.PropertyChanged += table_PropertyChanged;
		}

		/// <summary>
		/// A change to the table's style changes the cell's effective differential formatting, so
		/// all Actual* properties are re-announced.
		/// </summary>
		void table_PropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(e.PropertyName=="Style") {
				NotifyDifferentialStyleRecordChanged();
			}
		}

		void UnregisterTableEvents(INotifyPropertyChanged table) {
			table.PropertyChanged -= table_PropertyChanged;
		}

		#region read/write
		
		/// <summary>
		/// Reads one Cell element of the 2003 XML spreadsheet format and returns how many columns
		/// it covers, so the caller can compute the next free column index. Formulas are handed to
		/// the WorkbookResolver and merges to the CellMerger for later processing.
		/// </summary>
		internal int ReadXmlSpreadsheet(Office.Core.Serialization.ReadContext context, int availableIndex) {
			int colSpan;
			using (Office.Core.Serialization.ReadContext r = context.Read("Cell")) {
				string styleId = r.GetOptionalString(r.Namespace + "StyleID");
				if (styleId != null) {
					this.StyleRecord = r.GetData<StyleLookup>()[styleId];
				}
				// Index is 1-based and defaults to the next free position; with no Index and
				// availableIndex 4 the cell goes to column 4, while Index="7" gives column 6.
				this.Column = this.Worksheet.Columns[r.GetOptionalInteger(r.Namespace + "Index", availableIndex + 1) - 1];
				int columnsCount = r.GetOptionalInteger(r.Namespace + "MergeAcross", 0) + 1;
				colSpan = columnsCount;
				// MergeAcross and MergeDown count extra cells, so MergeAcross=2 and MergeDown=1
				// register a range 2 rows by 3 columns anchored at this cell.
				int rowsCount = r.GetOptionalInteger(r.Namespace + "MergeDown", 0) + 1;
				if (columnsCount != 1 || rowsCount != 1) {
					CellMerger merger = r.GetData<CellMerger>();
					merger.Add(new RangeAddress(new CellAddress(this), new CellAddress(this) + new CellRelativeAddress(rowsCount - 1, columnsCount - 1)));
				}
				string formula = r.GetOptionalString(r.Namespace + "Formula");
				// Formula text is only registered here; it is parsed after loading, once all cells
				// can be resolved.
				if (formula != null) {
					WorkbookResolver s = r.GetData<WorkbookResolver>();
					s.AddFormula(this, formula);
				}
				if(r.ReaderLocalName=="Data") {
					using (Office.Core.Serialization.ReadContext t = r.Read("Data")){
						CellType2003 o = t.GetEnum<CellType2003>(t.Namespace + "Type");
						RichTextParagraph owner = null;
						Stack<Action<RichTextRun>> actions = null;
						string val=null;
						// An empty local name means a text node; any other name is a formatting
						// element that turns the content into rich text.
						while(t.ReaderLocalName!=null) {
							if(string.IsNullOrEmpty(t.ReaderLocalName)) {
								string text = t.ReadString();
								switch(o) {
									case CellType2003.Boolean:
										SetValueAndFormat(GetBooleanValue(text), false);
										break;
									case CellType2003.DateTime:
										SetValueAndFormat(XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Unspecified), false);
										break;
									case CellType2003.Error:
										SetValueAndFormat(Error.Parse(text), false);
										break;
									case CellType2003.Number:
										SetValueAndFormat(double.Parse(text, System.Globalization.CultureInfo.InvariantCulture), false);
										break;
									// Plain text is stored directly until a formatting element
									// appears; it is also remembered in val so it can be moved
									// into the rich paragraph.
									case CellType2003.String:
										if (owner != null) {
											owner.Runs.Add(new RichTextRun(text));
										} else {
											Value = text;
											val = text;
										}
										break;
								}
								continue;
							}
							if(owner==null) {
								owner = new RichTextParagraph();
							}
							if(actions==null) {
								actions = new Stack<Action<RichTextRun>>();
							}
							// When formatting starts after plain text, that text becomes the
							// paragraph's first run and the value is cleared; the loop then comes
							// back to the same element and reads it through ReadElement on the
							// next pass.
							if (val!=null) {
								Value = null;
								owner.Runs.Add(new RichTextRun(val));
								val = null;
							} else {
								ReadElement(t, actions, owner);
							}
						}
						if(owner!=null) {
							RichValue = owner;
						}
					}
				}
				// Comment, NamedCell, PhoneticText and SmartTag are skipped, in that order.
				r.EatForNow("Comment");
				while (r.ReaderLocalName == "NamedCell") {
					r.EatForNow("NamedCell");
				}
				r.EatForNow("PhoneticText");
				r.EatForNow("SmartTag");
			}
			return colSpan;
		}

		void ReadElement(Office.Core.Serialization.ReadContext context, Stack<Action<RichTextRun>> actions, RichTextParagraph owner) {
			while(context.ReaderLocalName!=null) {
				if (context.ReaderLocalName == "") {
					RichTextRun run = new RichTextRun(context.ReadString());
					foreach (Action<RichTextRun> action in actions) {
						action(run);
					}
					owner.Runs.Add(run);
					continue;
				}
				switch (context.ReaderLocalName) {
					case "I":
						actions.Push(a => a.IsItalic = true);
						break;
					case "B":
						actions.Push(a => a.IsBold = true);
						break;
					case "U":
						UnderlineType underlineType = UnderlineType.Single;
						// Missing or unknown Style values keep the single underline.
						switch (context.GetOptionalString("Style")) {
							case "text-underline:double":
								underlineType = UnderlineType.Double;
								break;
							case "text-underline:single-accounting":
								underlineType = UnderlineType.SingleAccounting;
								break;
							case "text-underline:double-accounting":
								underlineType = UnderlineType.DoubleAccounting;
								break;
						}
						actions.Push(r => r.Underline = underlineType);
						break;
					case "S":
						actions.Push(r => r.Strike = true);
						break;
					// Sub, Sup, Span and Font push actions that do nothing, which keeps each push
					// matched by the Pop after the child element is read.
					case "Sub":
						actions.Push(a => { });
						break;
					case "Sup":
						actions.Push(a => { });
						break;
					case "Span":
						actions.Push(a => { });
						break;
					case "Font":
						actions.Push(a => { });
						break;
					// Any other element makes reading fail with NotSupportedException.
					default:
						throw new NotSupportedException();
				}
				using (ReadContext c = context.Read(XmlSpreadsheetConstants.HtmlNamespace + context.ReaderLocalName)) {
					ReadElement(c, actions, owner);
				}
				actions.Pop();
			}
		}
		
		/// <summary>
		/// All three formula views derive from the same expression or typed text, so they are
		/// raised together.
		/// </summary>
		void notifyFormulaChanged() {
			notifyNonRecordPropertyChanged("Formula");
			notifyNonRecordPropertyChanged("LocalizedFormula");
			notifyNonRecordPropertyChanged("FormulaArray");
		}

		/// <summary>
		/// Recomputes the precedents from the current expression, so it has to run before
		/// _expression is replaced; otherwise the old precedents would keep this cell as a
		/// dependent.
		/// </summary>
		internal void ForgetDependents() {
			if (_expression != null) {
				foreach (IDependencyNode p in _expression.GetPrecedents(new CellEvaluationContext(this))) {
					p.RemoveDependent(this);
				}
			}
		}

		#endregion read/write

		private Cell(Row row) {
			this._row = row;
		}

		/// <summary>
		/// A cell counts as visible only when both its row and its column are visible.
		/// </summary>
		internal bool IsVisible {
			get {
				return Row.IsVisible && Column.IsVisible;
			}
		}

		public override string ToString() {
			return Label;
		}

		#endregion methods

		internal Cell(Row row, Column column) : this(row) {
			this._column = column;
		}

		Cell(Row row, Column column, object value) : this(row, column) {
			Value = value;
		}

		/// <summary>
		/// A zero offset returns the same cell without a lookup; otherwise the worksheet indexer is
		/// asked for the cell at the shifted row and column.
		/// </summary>
		public static Cell operator +(Cell This, CellRelativeAddress offset) {
			if (offset.IsZero)
				return This;
			return This.Worksheet[This.Row.Index + offset.Row, This.Column.Index + offset.Column];
		}

		/// <summary>
		/// gets whether the content of the cell can overflow to the right
		/// </summary>
		public bool CanOverflow {
			// Only string values can spill into neighbouring cells, and only when wrapping is off.
			get {
				if (!(Value is string))
					return false;
				return TextWrapping == System.Windows.TextWrapping.NoWrap;
			}
		}

		internal double DesiredHeight {
			get {
				// Empty, volatile or unstyled cells use the sheet's default row height without
				// measuring.
				if (_value == null || IsVolatile || StyleRecord == null)
					return this.Worksheet.DefaultRowHeight;
				if (TextWrapping == System.Windows.TextWrapping.NoWrap) {
					return this.Worksheet.FontMetrics.GetHeightForStyleRecord(this.StyleRecord, this.Workbook);
				}
				// Wrapped text is laid out through CellDisplayInfo to get the height of all its
				// lines.
				CellDisplayInfo ci = new CellDisplayInfo(this);
				return ci.TextHeight;
			}
		}

		public double DesiredWidth {
			get {
				if (_value == null || IsVolatile)
					return 0;
				// The column's character width is passed as the maximum count so general-format
				// numbers are sized as they would display in that column.
				object formattedValue = getFormatedValue(Format, Value, (int)this.Column.ActualCharacterWidth);

				Typeface typeface = new Typeface(FontFamily, FontStyle, FontWeight, System.Windows.FontStretches.Normal);
				int indent = 2;
				// Table header cells get 18 extra units on top of the base indent of 2, so a
				// header's width is its text width plus 20.
				if (!this.IsVolatile && this.Table != null && this.Table.IsHeader(this)) {
					indent += 18;
				}
				return this.GetObjectWidth(formattedValue, typeface) + indent;
			}
		}

		/// <summary>
		/// A composite formatted value is the sum of its parts' widths; RepeatText adds nothing,
		/// and any other type throws NotSupportedException.
		/// </summary>
		private double GetObjectWidth(object o, Typeface tf) {
			if (o is string) {
				return this.GetStringWidth((string)o, tf);
			} else if (o is CompositeFormattedValue) {
				double ret = 0;
				foreach (object var in ((CompositeFormattedValue)o).Items) {
					ret += this.GetObjectWidth(var, tf);
				}
				return ret;
			} else if (o is InvisibleText) {
				return this.GetObjectWidth(((InvisibleText)o).Text, tf);
			} else if (o is RepeatText) {
				return 0;
			} else {
				throw new NotSupportedException();
			}
		}

		private double GetStringWidth(string s, Typeface tf) {
			// The point size is converted to pixels, and trailing whitespace is counted so padded
			// text is measured at full length.
			FormattedText ft = new FormattedText(s, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, PointsToPixelConverter.ToPixel(FontSize), Brushes.Black) {
				Trimming = TextTrimming.None
			};
			return ft.WidthIncludingTrailingWhitespace;
		}

		/// <summary>
		/// Builds a placeholder for a position that holds no real cell yet. The VolativeValue
		/// marker makes IsVolatile true; the column's style is applied after the row's, so it wins
		/// when both are set.
		/// </summary>
		internal static Cell CreateVolatileCell(Row row, Column column) {
			Cell c = new Cell(row, column);
			c.setRawValue(new VolativeValue(c));
			if (row.StyleRecord != null) {
				c.StyleRecord = row.StyleRecord;
			}
			if (column.StyleRecord != null) {
				c.StyleRecord = column.StyleRecord;
			}
			return c;
		}

		/// <summary>
		/// Marker stored as a placeholder cell's value; its finalizer asks the worksheet's cell
		/// collection to remove the dead placeholder cell once the marker is collected.
		/// </summary>
		class VolativeValue {
			readonly Cell cell;

			public VolativeValue(Cell cell) {
				this.cell = cell;
			}

			/// <summary>
			/// Also runs for a marker that stabilize or SetNonVolatile has already replaced, since
			/// the marker then becomes unreachable as well.
			/// </summary>
			~VolativeValue() {
				cell.Worksheet.Cells.RemoveDeadVolatileCell(cell);
			}
		}

		/// <summary>
		/// Writes the raw field only, with no notifications, undo or recalculation; callers add
		/// whichever of these they need.
		/// </summary>
		void setRawValue(object o) {
			_value = o;
		}

		bool NeedsCalculate {
			get {
				return _value == notCalculatedValue;
			}
		}

		internal bool IsVolatile {
			get {
				return _value is VolativeValue;
			}
		}

		/// <summary>
		/// Marks the value for lazy recomputation; the next read of Value evaluates the expression.
		/// Cells without an expression keep their value.
		/// </summary>
		internal void InvalidateExpression() {
			if (IsVolatile)
				stabilize();
			if (Expression == null)
				return;
			setRawValue(notCalculatedValue);
		}

		/// <summary>
		/// The new record inherits from the style and keeps the cell's own number format when the
		/// style supplies none. The record is stored as the instance that the workbook's
		/// StyleRecords.GetItem returns, inside one undo scope.
		/// </summary>
		public void SetStyle(CellStyle style) {
			if (style == null)
				throw new ArgumentNullException("style");
			using (UndoUnitScope scope = Workbook.CreateUndoScope(StringTable.Style)) {
				StyleRecord r = new StyleRecord();
				r.Parent = style.Record;
				if (style.Format == null && this.Format != null)
					r.Format = this.Format;
				SetStyleRecordUnsafe(Workbook.StyleSheet.StyleRecords.GetItem(r));
			}
		}

		public CellAddress Address {
			get {
				return new CellAddress(Row.Index, Column.Index); 
			}
		}

		internal CellAddress AddressUnsafe {
			get {
				return new CellAddress(this.Row.Index, this.Column.Index);
			}
		}

		public TextWrapping TextWrapping {
			get {
				if (StyleRecord == null) {
					return System.Windows.TextWrapping.NoWrap;
				} else {
					return this.StyleRecord.TextWrapping;
				}
			}
			// CanOverflow, VerticalAlignment and the formatted text all depend on wrapping, so
			// they are raised after the record changes.
			set {
				StyleRecord r = newStyleRecord();
				r.TextWrapping = value;
				SetStyleRecord(r, CellProperty.TextWrapping, "Text wrapping");
				notifyNonRecordPropertyChanged("CanOverflow");
				notifyNonRecordPropertyChanged("VerticalAlignment");
				notifyNonRecordPropertyChanged(FormattedValueName);
			}
		}

		/// <summary>
		/// Wraps the change in a named undo scope so it appears as one undoable step.
		/// </summary>
		void SetStyleRecord(StyleRecord r, CellProperty changedProperty, string unitName) {
			using (Workbook.CreateUndoScope(unitName)) {
				SetStyleRecord(r, changedProperty);
			}
		}

		/// <summary>
		/// The old record is captured before replacement so the undo unit can restore it. A null
		/// record clears the style; a non-null one is stored as the instance that
		/// StyleRecords.GetItem returns.
		/// </summary>
		void SetStyleRecord(StyleRecord r, CellProperty changedProperty){
			StyleRecord old = StyleRecord;
			this.StyleRecord = r != null ? this.Workbook.StyleSheet.StyleRecords.GetItem(r) : null;
			if (UndoEnabled) {
				this.Workbook.AddUndoUnit(new CellStyleRecordUndoUnit(this, old));
			}
			setDirty();
			if (IsVolatile) {
				stabilize();
			}
			notifyRecordPropertyChanged(changedProperty);
			notifyFormattedValueChanged();
		}

		bool UndoEnabled {
			get {
				return Workbook.UndoEnabled;
			}
		}

		/// <summary>
		/// Steps in direction k, skipping cells in hidden rows. If the address stops changing, as
		/// at a sheet edge, that cell is returned even when hidden. Moving down from row 3 with
		/// rows 4 and 5 hidden returns the cell in row 6.
		/// </summary>
		internal Cell GetNeighbor(NavigationDirection k) {
			CellAddress start = Address;
			while (true) {
				CellAddress n = start.GetNeighbor(k);
				Cell c = Worksheet[n];
				if (c.Row.IsVisible && c != this) {
					return c;
				}
				if (n.Equals(start)) {
					return c;
				}
				start = n;
			}
		}

		internal bool HasSpan {
			get {
				return RowSpan != 1 || ColumnSpan != 1;
			}
		}

		/// <summary>
		/// With RowSpan 2 and ColumnSpan 3 on the cell at (0,0), the bottom-right address is (1,2).
		/// </summary>
		internal CellAddress GetBottomRight() {
			return Address + new CellRelativeAddress(RowSpan-1, ColumnSpan-1);
		}

		internal CellsRange GetRange() {
			return CellsRange.Create(Worksheet, GetRangeAddress(), false);
		}

		public int RowSpan {
			get {
				return HasExtraData ? _extraData.RowSpan : 1;
			}
			// A value equal to the current span returns early. Storing 1 again lets
			// ForgetExtraData release the side data when nothing else is set.
			internal set {
				if (value == this.RowSpan)
					return;
				ExtraData.RowSpan = value;
				ForgetExtraData();
				notifyNonRecordPropertyChanged("RowSpan");
			}
		}

		public int ColumnSpan {
			get {
				return HasExtraData ? _extraData.ColumnSpan : 1;
			}
			internal set {
				if (value == this.ColumnSpan)
					return;
				ExtraData.ColumnSpan = value;
				ForgetExtraData();
				notifyNonRecordPropertyChanged("ColumnSpan");
			}
		}

		public double Indentation {
			get {
				return StyleRecord == null ? 0 : StyleRecord.Indentation;
			}
			set {
				StyleRecord r = this.newStyleRecord();
				r.Indentation = value;
				SetStyleRecord(r, CellProperty.Indentation, "Indentation");
			}
		}

		/// <summary>
		/// Vertical text is stored as a TextRotation of 255; turning it off writes 0, which also
		/// clears any angle set through Rotation.
		/// </summary>
		public bool IsVertical {
			get {
				if (StyleRecord == null)
					return false;
				return StyleRecord.TextRotation == 255;
			}
			set {
				StyleRecord r = newStyleRecord();
				r.TextRotation = value ? 255 : 0;
				SetStyleRecord(r, CellProperty.IsVertical, "Vertical");
			}
		}

		public FontStyle FontStyle {
			get {
				if (StyleRecord == null)
					return FontStyles.Normal;
				else
					return StyleRecord.FontStyle;
			}
			set {
				StyleRecord r = newStyleRecord();
				r.EnsureFont().FontStyle = value;
				SetStyleRecord(r, CellProperty.FontStyle, "Font style");
			}
		}

		/// <summary>
		/// A differential style carrying a font, from the cell's conditional formatting or its
		/// table, overrides the cell's own font style.
		/// </summary>
		public FontStyle ActualFontStyle {
			get {
				DifferentialStyleRecord dr = GetDifferentialStyleFor(rr => rr.Font != null);
				if (dr != null) {
					return dr.Font.FontStyle;
				}
				return FontStyle;
			}
		}

		/// <summary>
		/// The cell's own differential style is checked first. Table styling is consulted only for
		/// a cell with no style record or the workbook's first record, so an explicitly styled cell
		/// ignores table formatting.
		/// </summary>
		DifferentialStyleRecord GetDifferentialStyleFor(Predicate<DifferentialStyleRecord> pred) {
			DifferentialStyleRecord dr = this.DifferentialStyleRecord;
			if (dr != null && pred(dr)) {
				return dr;
			}
			if (this.Table != null && hasDefaultStyleRecord()) {
				dr = this.Table.GetDifferentialStyleFor(this, pred);
				if (dr != null && pred(dr)) {
					return dr;
				}
			}
			return null;
		}

		public UnderlineType ActualFontUnderline {
			get {
				DifferentialStyleRecord dr = GetDifferentialStyleFor(rr => rr.Font != null);
				if (dr != null) {
					return dr.Font.Underline;
				}
				return FontUnderline;
			}
		}

		public UnderlineType FontUnderline {
			get {
				if (StyleRecord == null)
					return UnderlineType.None;
				else
					return StyleRecord.FontUnderline;
			}
			set {
				StyleRecord r = newStyleRecord();
				r.EnsureFont().Underline = value;
				SetStyleRecord(r, CellProperty.FontUnderline, "Font underline");
			}
		}

		public FontWeight ActualFontWeight {
			get {
				DifferentialStyleRecord dr = GetDifferentialStyleFor(rr => rr.Font != null);
				if (dr != null) {
					return dr.Font.FontWeight;
				}
				return FontWeight;
			}
		}

		public FontWeight FontWeight {
			get {
				if (StyleRecord == null)
					return FontWeights.Normal;
				if (StyleRecord.Font == null)
					return FontWeights.Normal;
				return StyleRecord.Font.FontWeight;
			}
			set {
				StyleRecord r = newStyleRecord();
				r.EnsureFont().FontWeight = value;
				SetStyleRecord(r, CellProperty.FontWeight, "Font weight");
			}
		}

		internal bool CanBeEdited {
			get {
				// Editing is refused only for a locked cell on a protected sheet; cells without a
				// style record count as locked.
				if (IsLocked && Worksheet.IsProtected)
					return false;
				return true;
			}
		}

		public bool IsLocked {
			get {
				if (StyleRecord == null)
					return true;
				return StyleRecord.IsLocked;
			}
			set {
				StyleRecord r = newStyleRecord();
				r.IsLocked = value;
				SetStyleRecord(r, CellProperty.IsLocked, "Locked");
			}
		}

		public bool IsFormulaHidden {
			get {
				if (StyleRecord == null)
					return false;
				return StyleRecord.IsHidden;
			}
			set {
				StyleRecord r = newStyleRecord();
				r.IsHidden = value;
				SetStyleRecord(r, CellProperty.IsHidden, "Hidden");
			}
		}

		public FontFamily FontFamily {
			get {
				if (StyleRecord == null || StyleRecord.Font == null || StyleRecord.Font.FontFamily == null) {
					return this.Workbook.FontFamily;
				} else {
					return StyleRecord.Font.FontFamily;
				}
			}
			set {
				// Assigning the current family returns early; otherwise the row height is
				// invalidated because the font affects it.
				if (object.Equals(FontFamily, value))
					return;
				StyleRecord sr = newStyleRecord();
				sr.EnsureFont().FontFamily = value;
				SetStyleRecord(sr, CellProperty.FontFamily, "Font family");
				Row.InvalidateHeight();
			}
		}

		internal double ActualFontSizeInPixel {
			get {
				// Multiplies points by 4/3, so 12 points become 16 pixels.
				return (ActualFontSize * 4d / 3d); //convert from unit to pixel
			}
		}

		public double ActualFontSize {
			get {
				DifferentialStyleRecord dr = GetDifferentialStyleFor(rr => rr.Font != null);
				if (dr != null && dr.Font != null) {
					return dr.Font.Size;
				}
				return FontSize;
			}
		}

		public double FontSize {
			get {
				// With no style record or font, the size defaults to 11.
				if (StyleRecord == null || StyleRecord.Font == null)
					return 11;
				return StyleRecord.Font.Size;
			}
			set {
				if (this.FontSize == value)
					return;
				StyleRecord sr = newStyleRecord();
				sr.EnsureFont().Size = value;
				SetStyleRecord(sr, CellProperty.FontSize, "Font size");
				notifyNonRecordPropertyChanged("ActualFontSize");
				Row.InvalidateHeight();
			}
		}

		#region comment

		public Comment Comment {
			get { return HasExtraData && _extraData.Comment!=null ? _extraData.Comment : null; }
			// The comment is linked back to this cell, the side data is released if a null comment
			// leaves it at defaults, and the worksheet's generation counter is incremented.
			set {
				ExtraData.Comment = value;
				if (value != null)
					value.SetCell(this);
				this.ForgetExtraData();
				this.notifyNonRecordPropertyChanged("Comment");
				stabilize();
				this.Worksheet.IncrementGeneration();
			}
		}

		#endregion comment

		/// <summary>
		/// Null shows as an empty string and an error as its code. When the format cannot take the
		/// value, the value is converted first: decimal becomes double, DateTime becomes a serial
		/// number, and a double becomes a date. A double outside the valid date range shows as a
		/// run of '#'.
		/// </summary>
		object getFormatedValue(Format format, object value, int maxCount) {
			if (value == null) {
				return "";
			}
			if (value is Error) {
				return ((Error)value).Code;
			}
			if (!format.CanFormat(value)) {
				if (value is decimal && format.CanFormat(0d)) {
					value = (double)(decimal)value;
				} else if (value is DateTime) {
					value = Workbook.ChangeType<double>((DateTime)value);
				} else if (value is double) {
					double d = (double)value;
					if (!DateTimeConverter.IsValidDouble(d)) {
						return "####################################";
					}
					value = Workbook.ChangeType<DateTime>(d);
				}
			}
			// Only general formats receive maxCount, the column width in characters, to fit
			// numbers into it.
			if (format is GeneralFormat) {
				return ((GeneralFormat)format).GetFormattedValue(value, maxCount);
			}
			return format.GetFormattedValue(value);
		}

		static Color? getForeground(Format format, object value) {
			Color? tcolor = format.GetColor(value);
			return tcolor;
		}

		public SpreadsheetColor Foreground {
			get {
				// Unstyled cells are black; a colour chosen by the number format for this value
				// takes precedence over the style's foreground.
				if (StyleRecord == null)
					return Colors.Black;
				if (StyleRecord.Format != null) {
					Color? clr = getForeground(StyleRecord.Format, this.Value);
					if (clr != null)
						return clr.Value;
				}
				return StyleRecord.Foreground;
			}
			set {
				StyleRecord r = newStyleRecord();
				// A record without a font gets one; for a non-null colour the font is replaced by
				// a clone before the foreground is written.
				if (r.Font == null)
					r.Font = new Office.Spreadsheet.Internals.Font();
				if (value == null) {
					r.Foreground = value;
				} else {
					r.Font = r.Font.Clone();
					r.Foreground = value;
				}
				SetStyleRecord(r, CellProperty.Foreground, "Foreground");
				notifyFormattedValueChanged();
			}
		}

		/// <summary>
		/// Style changes are copy-on-write: each setter edits a fresh clone, and the shared record
		/// is never modified in place.
		/// </summary>
		StyleRecord newStyleRecord() {
			return StyleRecord == null ? new StyleRecord() : StyleRecord.Clone();
		}

		public Fill Background {
			get {
				return StyleRecord == null ? null : StyleRecord.Background;
			}
			set {
				StyleRecord r = StyleRecord == null ? new StyleRecord() : StyleRecord.Clone();
				r.Background = value;
				SetStyleRecord(r, CellProperty.Background, "Background");
			}
		}

		public Fill ActualBackground {
			get {
				DifferentialStyleRecord dr = GetDifferentialStyleFor(rr=>rr.Background!=null);
				if (dr != null) {
					return dr.Background;
				}
				return Background;
			}
		}

		/// <summary>
		/// Precedence is differential style, then the cell's own borders, then the row's, then the
		/// column's. Table styles do not take part here, unlike the other Actual* properties.
		/// </summary>
		public Borders ActualBorders {
			get {
				DifferentialStyleRecord dr = this.DifferentialStyleRecord;
				if (dr != null) {
					if (dr.Borders != null) {
						return dr.Borders;
					}
				}
				if (this.Borders != null) {
					return this.Borders;
				}
				if (this.Row.Borders != null) {
					return this.Row.Borders;
				}
				return this.Column.Borders;
			}
		}

		public SpreadsheetColor ActualForeground {
			get {
				DifferentialStyleRecord dr = GetDifferentialStyleFor(rr=>rr.Font!=null);
				if (dr != null) {
					return dr.Font.Foreground;
				}
				return Foreground;
			}
		}

		public VerticalCellAlignment VerticalAlignment {
			get {
				if (StyleRecord != null) {
					return StyleRecord.VerticalAlignment;
				}
				// With no style record TextWrapping reports NoWrap, so this path yields Bottom.
				if (TextWrapping == System.Windows.TextWrapping.NoWrap) {
					return VerticalCellAlignment.Bottom;
				} else {
					return VerticalCellAlignment.Top;
				}
			}
			set {
				StyleRecord r = newStyleRecord();
				r.VerticalAlignment = value;
				SetStyleRecord(r, CellProperty.VerticalAlignment, "Vertical alignment");
			}
		}

		/// <summary>
		/// An explicit alignment in the style wins; otherwise table headers align left and other
		/// cells follow the value type through getDefaultAlignment.
		/// </summary>
		public HorizontalCellAlignment HorizontalAlignment {
			get {
				if (StyleRecord != null) {
					HorizontalCellAlignment? h = StyleRecord.HorizontalAlignment;
					if (h.HasValue) {
						return h.Value;
					}
				}
				if(this.Table!=null && this.Table.IsHeader(this))
					return HorizontalCellAlignment.Left;
				return getDefaultAlignment(this.Value);
			}
			set {
				StyleRecord r = newStyleRecord();
				r.HorizontalAlignment = value;
				SetStyleRecord(r, CellProperty.HorizontalAlignment, "Horizontal alignment");
				notifyNonRecordPropertyChanged("TextAlignment");
			}
		}

		/// <summary>
		/// A text format forces left alignment even for numbers; numbers and dates go right,
		/// booleans and errors centre, and anything else, including empty, left.
		/// </summary>
		private HorizontalCellAlignment getDefaultAlignment(object value) {
			if (value == null) {
				return HorizontalCellAlignment.Left;
			}
			if (StyleRecord != null && StyleRecord.Format != null && StyleRecord.Format is TextFormat) {
				return HorizontalCellAlignment.Left;
			}
			if (value is double) {
				return HorizontalCellAlignment.Right;
			}
			if (value is DateTime) {
				return HorizontalCellAlignment.Right;
			}
			if (value is Boolean || value is Error) {
				return HorizontalCellAlignment.Center;
			}
			return HorizontalCellAlignment.Left;
		}


		public TextAlignment TextAlignment {
			get {
				// CenterContinuous renders as centred text; alignments with no direct
				// TextAlignment counterpart fall back to Left.
				switch (HorizontalAlignment) {
					case HorizontalCellAlignment.Center:
					case HorizontalCellAlignment.CenterContinuous:
						return TextAlignment.Center;
					case HorizontalCellAlignment.Right:
						return TextAlignment.Right;
					case HorizontalCellAlignment.Left:
						return TextAlignment.Left;
					default:
						return TextAlignment.Left;
				}
			}
		}

		public Row Row {
			get {
				return _row;
			}
			internal set {
				this._row = value; notifyNonRecordPropertyChanged("Row");
			}
		}

		public Worksheet Worksheet {
			get {
				return this.Row.Worksheet;
			}
		}

		/// <summary>
		/// Before moving, a cell without its own borders copies those of its current row or,
		/// failing that, its column, so inherited borders travel with it; row borders take
		/// precedence.
		/// </summary>
		internal void SetAddress(CellAddress a) {
			if (this.Borders == null) {
				if (this.Row.Borders != null) {
					this.SetCellValue(CellProperty.Borders, this.Row.Borders);
				}else if (this.Column.Borders != null) {
					this.SetCellValue(CellProperty.Borders, this.Column.Borders);
				}
			}
			this.Row = this.Worksheet.Rows[a.Row];
			this.Column = this.Worksheet.Columns[a.Column];
		}

		public string Label {
			get {
				return Address.Label;
			}
		}

		internal string FullLabel {
			get {
				// The sheet's SafeName joined to the cell label with '!'.
				return Worksheet.SafeName + "!" + Label;
			}
		}

		internal CellsRange ToRange() {
			return CellsRange.Create(this.Worksheet, new RangeAddress(Address, Address));
		}

		public Column Column {
			get {
				return _column;
			}
			internal set {
				this._column = value;
				notifyNonRecordPropertyChanged("Column");
			}
		}

		/// <summary>
		/// Only the column part of the reference is used; the row comes from the Row the cell
		/// belongs to.
		/// </summary>
		void parseRange(string s) {
			this.Column = this.Worksheet.Columns[CellAddress.PartialParsedColumn(s)];
		}

		/// <summary>
		/// Percent formats show the value through PercentValue and number formats show the raw
		/// double, so the formula bar sees the full value rather than its rounded display.
		/// </summary>
		public string FormulaFormattedValue {
			get {
				object value = Value;
				if (Format is PercentFormat && value is double) {
					return (new PercentValue((double)value, null)).ToString();
				}
				if (Format is NumberFormat && value is double) {
					return value.ToString();
				}
				return FormattedValue;
			}
		}

		public string FormattedValue {
			get {
				object o = this.GetRawFormattedValue();
				return o == null ? null : o.ToString();
			}
		}

		/// <summary>
		/// Null becomes an empty string; maxCount limits the length of general-format numbers.
		/// </summary>
		internal object GetRawFormattedValue(int maxCount) {
			object value = Value;
			if (value == null) {
				return "";
			}
			if (Format == null) {
				if (value is DateTime) {
					return getFormatedValue(Office.Core.Formats.General, Value, maxCount);
				}
				return value.ToString();
			}
			return getFormatedValue(Format, Value, maxCount);
		}

		internal object GetRawFormattedValue() {
			return this.GetRawFormattedValue((int)this.Column.ActualCharacterWidth);
		}

		/// <summary>
		/// Clears _expression directly, without undo or dependency cleanup. Strings are tried as
		/// boolean, number, then trimmed text as percent, currency and time, stopping at the first
		/// parser that sets the cell; with forceString the text is stored as-is.
		/// </summary>
		internal void SetValueAndFormat(object value, bool forceString) {
			this._expression = null;
			if (value is string) {
				if (forceString) {
					Value = value;
					return;
			}
				string s = (string)value;
				if (CellFormatter.TrySetBool(this, s)) {
					return;
				}
				if (CellFormatter.TrySetDouble(this, s)) {
					return;
				}
				string v = s.Trim();
				if (CellFormatter.TrySetPercent(this, v)) {
					return;
				}
				if (CellFormatter.TrySetCurrency(this, v)) {
					return;
				}
				if (CellFormatter.TrySetTime(this, v)) {
					return;
				}
			}
			// Non-string values and unrecognised text reach here; a date format is applied when
			// the value calls for one before storing.
			CellFormatter.ApplyDateFormat(this, value);
			Value = value;
		}

		/// <summary>
		/// Stores a value and raises change events without undo, recalculation or normalization.
		/// </summary>
		internal void SetValue(object value) {
			setRawValue(value);
			onValueChanged();
		}

		public object Value {
			get {
				// Placeholders always read as empty; a value marked for recalculation is evaluated
				// here and cached.
				if (IsVolatile)
					return null;
				if (NeedsCalculate)
					setRawValue(Expression.GetNormalizedValue(new CellEvaluationContext(this)));
				return _value;
			}
			set {
				// Missing and Range arguments are rejected with ArgumentException.
				if (value is System.Reflection.Missing) {
					throw new ArgumentException("value");
				}
				if (value is Range) {
					throw new ArgumentException();
				}
				using (this.createTypingUndoScope(value)) {
					// Dropping the formula first means a cell that had one goes through
					// SetExpressionRecalc, which removes its dependencies and clears the value
					// through a nested call.
					Expression = null;
					if (value is RichTextParagraph) {
						// The nested assignment stores the paragraph's plain text and clears any
						// old paragraph, so the new paragraph has to be stored after it.
						RichTextParagraph par = (RichTextParagraph)value;
						par.Cell = this;
						Value = par.Text;
						ExtraData.Paragraph = par;
						return;
					}
					if (value is Hyperlink) {
						this.Hyperlink = (Hyperlink)value;
						Value = ((Hyperlink)value).Display;
						return;
					}
					if (_extraData != null) {
						ExtraData.Paragraph = null;
					}
					// The old value is read only when the cell is not waiting for recalculation,
					// and an undo unit is recorded only in that case.
					bool oldIsFormula = !NeedsCalculate;
					object oldValue = !NeedsCalculate ? this.Value : null;

					// Placeholders become real cells before the value is stored.
					stabilize();
					value = CellHelper.NormalizedValue(value);

					// A number typed into a date-formatted cell becomes a date only below 100000;
					// for example 45000 is converted through the workbook, while 150000 stays a
					// number.
					if (Format != null && Format is DateTimeFormat && value is double) {
						double db = (double)value;
						if(db<100000)
							value = Workbook.ChangeType<DateTime>((double)value);
					}
					setRawValue(value);
					notifyRecordPropertyChanged(CellProperty.HorizontalAlignment);
					onValueChanged();
					notifyRecordPropertyChanged(CellProperty.Foreground);
					// Dependents are recalculated immediately unless calculation is manual.
					if (Workbook.CalculationProperties.CalculationMode != CalculationMode.Manual) {
						Recalculate();
					}
					setDirty();
					if (HasExtraData)
						ExtraData.OnCellChanged(this);
					if (UndoEnabled) {
						if (oldIsFormula) {
							using (this.createTypingUndoScope(value)) {
								this.Workbook.AddUndoUnit(new SetCellValueUndoUnit(this, oldValue));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null when undo is off, which using accepts without disposing anything. Long
		/// strings are cut to 20 characters plus "..." for the undo label, so a 25-character entry
		/// shows its first 20 characters.
		/// </summary>
		UndoUnitScope createTypingUndoScope(object value) {
			if (!UndoEnabled) {
				return null;
			} else {
				object val = value;
				if (val is String) {
					string s = (string)val;
					if (s.Length > 20) {
						val = s.Substring(0, 20) + "...";
					}
				}
				return Worksheet.CreateUndoScope(string.Format(StringTable.Typing, val, this.Label));
			}
		}

		/// <summary>
		/// Assigning routes through the Value setter, which stores the paragraph's text as the
		/// value and keeps the paragraph in the side data.
		/// </summary>
		public RichTextParagraph RichValue {
			get {
				if (!HasExtraData) {
					return null;
				}
				return _extraData.Paragraph;
			}
			set {
				Value = value;
			}
		}

		/// <summary>
		/// The worksheet is notified last, after the cell's own listeners and its conditional
		/// formatting have updated.
		/// </summary>
		void onValueChanged() {
			this.notifyNonRecordPropertyChanged("CanOverflow");
			this.notifyValueChanged();
			if (HasExtraData) {
				ExtraData.OnCellChanged(this);
			}
			this.Worksheet.NotifyValueChanged(this);
		}

		internal void Recalculate() {
			this.Workbook.CalculateCell(this);
		}

		void setDirty() {
			Workbook.Document.SetDirty();
		}

		/// <summary>
		/// Typed manual-mode text takes precedence over the parsed expression.
		/// </summary>
		internal string FormulaWithoutEqual {
			get {
				if (_extraData != null && _extraData.FormulaWithoutEqual != null) {
					return _extraData.FormulaWithoutEqual;
				}
				if (Expression != null) {
					return Expression.GetText(new TextContext(new CellEvaluationContext(this)));
				}
				return null;
			}
		}

		public string Formula {
			get {
				// Text generation errors are returned as a message string instead of propagating
				// to the caller.
				try {
					if (_extraData != null && _extraData.FormulaWithoutEqual != null) {
						return "=" + _extraData.FormulaWithoutEqual;
					}
					if (Expression != null) {
						return "=" + Expression.GetText(new TextContext(new CellEvaluationContext(this)));
					}
					return null;
				} catch (Exception e) {
					return "Invalid formula " + e.Message;
				}
			}
			set {
				SetFormulaImp(value, false, null);
			}
		}

		/// <summary>
		/// Empty input clears formula, typed text and, unless calculation is manual, the value. In
		/// manual mode text starting with '=' is stored unparsed; otherwise it is parsed, and a
		/// parse error leaves the cell unchanged apart from the dirty flag.
		/// </summary>
		internal void SetFormulaImp(string value, bool localized, Range arrayFormula) {
			using(createTypingUndoScope(value)) {
				setDirty();
				if (string.IsNullOrEmpty(value)) {
					if (Workbook.CalculationProperties.CalculationMode != CalculationMode.Manual) {
						Value = null;
					}
					Expression = null;
					if (_extraData != null && _extraData.FormulaWithoutEqual != null) {
						_extraData.FormulaWithoutEqual = null;
						ForgetExtraData();
					}
					notifyFormulaChanged();
				} else {
					stabilize();
					if (this.Workbook.CalculationProperties.CalculationMode == CalculationMode.Manual && value.StartsWith("=")) {
						value = value.Substring(1);
						ExtraData.FormulaWithoutEqual = value;
					} else {
						// Array formulas parse with dynamic references; ordinary formulas use
						// absolute mode.
						ExpressionParser parser = new ExpressionParser(this.Worksheet, this, localized, arrayFormula == null ? CellReferenceMode.Absolute : CellReferenceMode.Dynamic);
						Expression exp = parser.Expression(value);
						if (parser.Error != null) {
							return;
						}
						if (arrayFormula != null && exp != null) {
							// The expression is wrapped so every cell of the array range shares
							// one ArrayFormula.
							exp = new ArrayFormulaReference(new ArrayFormula(exp, arrayFormula));
						}
						SetExpression(exp);
					}
				}
			}
		}

		/// <summary>
		/// Parses the formula typed in manual mode; text that doesn't parse stays as it is. The
		/// undo unit that setting the expression records keeps the text, so it is dropped after.
		/// </summary>
		internal void ParseTypedFormula() {
			// Requires typed text in the side data; the '=' stripped when it was stored is put
			// back before parsing.
			ExpressionParser parser = new ExpressionParser(this.Worksheet, this, false, CellReferenceMode.Absolute);
			Expression exp = parser.Expression("=" + _extraData.FormulaWithoutEqual);
			if (parser.Error == null) {
				SetExpression(exp);
				_extraData.FormulaWithoutEqual = null;
			}
		}

		/// <summary>
		/// The formula typed in manual mode and not parsed yet, without its '='; null if none.
		/// </summary>
		internal string TypedFormula {
			get {
				return HasExtraData ? _extraData.FormulaWithoutEqual : null;
			}
			set {
				// Assigning null to a cell without side data does nothing, so no side data is
				// allocated just to hold null.
				if (value != null || HasExtraData) {
					ExtraData.FormulaWithoutEqual = value;
					notifyFormulaChanged();
				}
			}
		}

		public string LocalizedFormula {
			get {
				if (_extraData != null && _extraData.FormulaWithoutEqual != null) {
					return "=" + _extraData.FormulaWithoutEqual;
				}
				if (Expression != null) {
					// Generated with the document's context so function names and separators
					// follow the localized form.
					return "=" + Expression.GetText(new TextContext(new CellEvaluationContext(this), Workbook.Document.Context));
				}
				return null;
			}
			set {
				SetFormulaImp(value, true, null);
			}
		}

		/// <summary>
		/// Null unless the expression is an array formula reference; then it is the range the array
		/// covers.
		/// </summary>
		public Range FormulaArray {
			get {
				ArrayFormulaReference a = Expression as ArrayFormulaReference;
				if (a == null) {
					return null;
				}
				return a.ArrayFormula.Range;
			}
		}

		/// <summary>
		/// Stores the expression and marks the value for lazy evaluation instead of calculating
		/// immediately; alignment and overflow are raised because they depend on the value's type.
		/// </summary>
		internal void SetExpression(Expression exp) {
			Expression = exp;
			InvalidateExpression();
			notifyFormulaChanged();
			notifyValueChanged();

			#region table
			notifyNonRecordPropertyChanged("HorizontalAlignment");
			notifyNonRecordPropertyChanged("CanOverflow");
			#endregion
		}

		private void notifyValueChanged() {
			this.notifyNonRecordPropertyChanged("Value");
			this.notifyFormattedValueChanged();
		}

		/// <summary>
		/// The enum member's name is used as the property name, so each CellProperty member must
		/// match the property it reports.
		/// </summary>
		void notifyRecordPropertyChanged(CellProperty name) {
			if (this.propertyChanged != null) {
				this.propertyChanged(this, new PropertyChangedEventArgs(name.ToString()));
			}
		}

		void notifyNonRecordPropertyChanged(string name) {
			if (this.propertyChanged != null) {
				this.propertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		Workbook Workbook {
			get { 
				return this.Worksheet.Workbook; 
			}
		}

		/// <summary>
		/// Never returns null; cells without a style or without a format report the General format.
		/// </summary>
		public Format Format {
			get {
				if (StyleRecord != null) {
					if (StyleRecord.Format == null)
						return Office.Core.Formats.General;
					return StyleRecord.Format;
				}
				return Office.Core.Formats.General;
			}
			set {
				StyleRecord r = newStyleRecord();
				r.Format = value;
				SetStyleRecord(r, CellProperty.Format, "Format");
				notifyRecordPropertyChanged(CellProperty.HorizontalAlignment);
				notifyFormattedValueChanged();
			}
		}

		private void notifyFormattedValueChanged() {
			notifyNonRecordPropertyChanged(FormattedValueName);
			notifyNonRecordPropertyChanged("FormulaFormattedValue");
		}

		/// <summary>
		/// Updates style record if given value is different from the current one.
		/// </summary>
		internal void SetStyleRecordSafe(StyleRecord r) {
			// Returns early when the same record instance is passed. Otherwise the record is
			// stored, and every style-derived property is announced because any of them may
			// differ.
			if (r == _styleRecord)
				return;
			setDirty();
			if (IsVolatile)
				stabilize();
			SetStyleRecord(r, CellProperty.Background);
			notifyStyleRecordPropertyChanged();
		}

		/// <summary>
		/// Updates style record without checking if the value has really changed.
		/// Sets dirty bit, stabilizes cell if volatile and shares undo unit.
		/// </summary>
		internal void SetStyleRecordUnsafe(StyleRecord value) {
			// Stores the record exactly as given, without GetItem, and announces every style
			// property; the undo unit keeps the previous record.
			setDirty();
			if (IsVolatile)
				stabilize();
			if (UndoEnabled) {
				Workbook.AddUndoUnit(new CellStyleRecordUndoUnit(this, this.StyleRecord));
			}
			StyleRecord = value;
			notifyStyleRecordPropertyChanged();
		}

		void notifyStyleRecordPropertyChanged() {
			notifyRecordPropertyChanged(CellProperty.Format);
			notifyRecordPropertyChanged(CellProperty.Foreground);
			notifyRecordPropertyChanged(CellProperty.VerticalAlignment);
			notifyRecordPropertyChanged(CellProperty.HorizontalAlignment);
			notifyRecordPropertyChanged(CellProperty.TextWrapping);
			notifyRecordPropertyChanged(CellProperty.Borders);
			notifyRecordPropertyChanged(CellProperty.Background);
			notifyRecordPropertyChanged(CellProperty.FontStyle);
			notifyRecordPropertyChanged(CellProperty.FontUnderline);
			notifyRecordPropertyChanged(CellProperty.FontSize);
			notifyRecordPropertyChanged(CellProperty.FontFamily);
			notifyRecordPropertyChanged(CellProperty.FontWeight);
			NotifyDifferentialStyleRecordChanged();
		}

		internal StyleRecord StyleRecord{
			get {
				return _styleRecord;
			}
			private set {
				_styleRecord = value;
			}
		}

		/// <summary>
		/// A missing record or the workbook's first record counts as default styling, which lets
		/// table styles apply.
		/// </summary>
		private bool hasDefaultStyleRecord() {
			if (this.StyleRecord == null) {
				return true;
			}
			if (this.StyleRecord == this.Workbook.StyleSheet.StyleRecords[0]) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Turns a placeholder into a real cell by replacing the marker with an empty value and
		/// having the worksheet promote it; non-volatile cells are left alone.
		/// </summary>
		void stabilize() {
			if (!IsVolatile)
				return;
			setRawValue(null);
			this.Worksheet.Promote(this);
		}

		public Borders Borders {
			get {
				return StyleRecord == null ? null : StyleRecord.Borders;
			}
			set {
				StyleRecord r = newStyleRecord();
				r.Borders = value;
				SetStyleRecord(r, CellProperty.Borders, StringTable.Borders);
			}
		}

		/// <summary>
		/// A cell counts as empty only with no value, no expression and no style record; reading
		/// Value here may evaluate a pending formula.
		/// </summary>
		internal bool IsEmpty {
			get {
				if (Value != null)
					return false;
				if (_expression != null)
					return false;
				if (StyleRecord != null)
					return false;
				return true;
			}
		}

		internal bool HasEmptyText {
			get {
				object val = Value;
				if (val == null)
					return true;
				if (val is string) {
					string s = (string)val;
					return s.Length == 0;
				}
				return false;
			}
		}

		/// <summary>
		/// String results of formulas are typed FormulaString, other strings SharedString; Complex
		/// values map to FormulaString and unrecognised types to Error.
		/// </summary>
		CellType getCellType() {
			object value = Value;
			if (value is string) {
				if (Formula != null)
					return CellType.FormulaString;
				return CellType.SharedString;
			}
			if (value is Error)
				return CellType.Error;
			if (value is double || value is DateTime || value is int || value is float || value is decimal)
				return CellType.Number;
			if (value is bool)
				return CellType.Boolean;
			if (value is Complex)
				return CellType.FormulaString;
			if (value is RichTextParagraph)
				return CellType.SharedString;
			return CellType.Error;
		}

		internal void CopyValue(Cell cell) {
			Value = cell.Value;
		}

		internal void CopyStyleRecord(Cell source) {
			SetStyleRecordUnsafe(source.StyleRecord);
		}

		#region INotifyPropertyChanged Members

		PropertyChangedEventHandler propertyChanged;

		public event PropertyChangedEventHandler PropertyChanged {
			add { this.propertyChanged += value; }
			remove { this.propertyChanged -= value; }
		}

		#endregion

		/// <summary>
		/// Covers the whole merge: a cell spanning 2 rows and 3 columns yields its own address
		/// through the address 1 row and 2 columns further.
		/// </summary>
		internal RangeAddress GetRangeAddress() {
			return new RangeAddress(Address, Address + new CellRelativeAddress(RowSpan - 1, ColumnSpan - 1));
		}

		/// <summary>
		/// Generic getter dispatching on CellProperty; unknown properties throw
		/// NotSupportedException.
		/// </summary>
		internal object GetCellValue(CellProperty p) {
			switch (p) {
				case CellProperty.Background:
					return Background;
				case CellProperty.Foreground:
					return Foreground;
				case CellProperty.VerticalAlignment:
					return this.VerticalAlignment;
				case CellProperty.HorizontalAlignment:
					return HorizontalAlignment;
				case CellProperty.FontWeight:
					return this.FontWeight;
				case CellProperty.FontStyle:
					return FontStyle;
				case CellProperty.FontUnderline:
					return this.FontUnderline;
				case CellProperty.TextWrapping:
					return TextWrapping;
				case CellProperty.FontSize:
					return FontSize;
				case CellProperty.FontFamily:
					return FontFamily;
				case CellProperty.Indentation:
					return this.Indentation;
				case CellProperty.Format:
					return Format;
				case CellProperty.IsLocked:
					return IsLocked;
				case CellProperty.Borders:
					return this.Borders;
				case CellProperty.IsVertical:
					return IsVertical;
				case CellProperty.Rotation:
					return this.Rotation;
				case CellProperty.IsHidden:
					return IsFormulaHidden;
				default:
					throw new NotSupportedException(p.ToString());
			}
		}

		/// <summary>
		/// Each case casts value to the property's type, so a mismatched argument throws
		/// InvalidCastException; unknown properties throw NotSupportedException.
		/// </summary>
		internal void SetCellValue(CellProperty p, object value) {
			switch (p) {
				case CellProperty.Background:
					this.Background = (Fill)value;
					return;
				case CellProperty.Foreground:
					this.Foreground = (SpreadsheetColor)value;
					return;
				case CellProperty.VerticalAlignment:
					VerticalAlignment = (VerticalCellAlignment)value;
					return;
				case CellProperty.HorizontalAlignment:
					HorizontalAlignment = (HorizontalCellAlignment)value;
					return;
				case CellProperty.FontWeight:
					FontWeight = (FontWeight)value;
					return;
				case CellProperty.FontStyle:
					FontStyle = (FontStyle)value;
					return;
				case CellProperty.FontUnderline:
					FontUnderline = (UnderlineType)value;
					return;
				case CellProperty.TextWrapping:
					TextWrapping = (TextWrapping)value;
					return;
				case CellProperty.FontSize:
					FontSize = (double)value;
					return;
				case CellProperty.FontFamily:
					FontFamily = (FontFamily)value;
					return;
				case CellProperty.Indentation:
					Indentation = (double)value;
					return;
				case CellProperty.Format:
					this.Format = (Format)value;
					return;
				case CellProperty.Borders:
					this.Borders = (Borders)value;
					return;
				case CellProperty.IsLocked:
					IsLocked = (bool)value;
					return;
				case CellProperty.IsVertical:
					this.IsVertical = (bool)value;
					return;
				case CellProperty.Rotation:
					this.Rotation = (int)value;
					return;
				case CellProperty.IsHidden:
					this.IsFormulaHidden = (bool)value;
					return;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Cells without a style record have nothing to clear; otherwise one property is removed
		/// from a clone, which is then stored.
		/// </summary>
		internal void ClearCellValue(CellProperty p) {
			if (StyleRecord == null) {
				return;
			}
			StyleRecord r = newStyleRecord();
			r.ClearValue(p);
			SetStyleRecord(r, p);
		}

		internal void ClearContent() {
			Value = null;
			_expression = null;
		}

		internal void InvalidateFontFamily() {
			notifyRecordPropertyChanged(CellProperty.FontFamily);
		}

		internal void Delete() {
			// Wraps the current value in a reference error; Undelete later reads the wrapped value
			// back.
			Value = Error.CreateRefError(Value);
		}

		internal void Select() {
			Worksheet.ActiveCell = this;
			Worksheet.Selection = ToRange();
		}

		/// <summary>
		/// Drops the placeholder marker without asking the worksheet to promote the cell, unlike
		/// stabilize.
		/// </summary>
		internal void SetNonVolatile() {
			setRawValue(null);
		}

		/// <summary>
		/// Restores the value wrapped by Delete, reading the raw field so a pending value is not
		/// evaluated; recalculates unless calculation is manual.
		/// </summary>
		internal void Undelete() {
			RefError re = _value as RefError;
			if (re == null)
				return;
			setRawValue(re.value);
			if (Workbook.CalculationProperties.CalculationMode != CalculationMode.Manual) {
				Recalculate();
			}
		}

		internal void ClearValue() {
			// Both clears share one undo scope so they undo as a single step.
			using (Worksheet.CreateUndoScope(StringTable.Clear)) {
				Value = null;
				Expression = null;
			}
		}

		internal Cell GetNeighbor(NavigationDirection direction, int length) {
			switch (direction) {
				case NavigationDirection.Up:
					// Up and Left are clamped at index 0, so moving up 5 from row 2 lands on row
					// 0.
					return Worksheet[Math.Max(0, Row.Index-length), Column.Index];
				case NavigationDirection.Down:
					return Worksheet[Math.Max(0, Row.Index + length), Column.Index];
				case NavigationDirection.Left:
					return Worksheet[Row.Index, Math.Max(0, Column.Index - length)];
				case NavigationDirection.Right:
					return Worksheet[Row.Index, Math.Max(0, Column.Index + length)];
			}
			throw new NotSupportedException();
		}

		public Hyperlink Hyperlink {
			get {
				return HasExtraData? _extraData.hl : null;
			}
			// The value must not be null, because its Source is set to this cell.
			set {
				ExtraData.hl = value;
				value.Source = this;
				ForgetExtraData();
				notifyNonRecordPropertyChanged("Hyperlink");
			}
		}

		internal System.Windows.Documents.Run ToRun() {
			System.Windows.Documents.Run ret = new System.Windows.Documents.Run(FormattedValue);
			// The point size is converted to pixels for the run.
			ret.FontSize = this.FontSize * 4d / 3d;
			ret.FontWeight = this.FontWeight;
			ret.FontFamily = FontFamily;
			ret.FontStyle = FontStyle;
			ret.Foreground = ColorBrushManager.GetBrush(ActualForeground, Workbook.ColorScheme);
			switch (ActualFontUnderline) {
				case UnderlineType.None:
					break;
				case UnderlineType.Single:
					break;
				case UnderlineType.Double:
					break;
				case UnderlineType.SingleAccounting:
					break;
				case UnderlineType.DoubleAccounting:
					break;
			}
			return ret;
		}

		internal Typeface Typeface {
			get {
				// Uses the substituted font family together with the style and weight after
				// differential formatting.
				return new Typeface(FontFamilySubstitutionManager.GetSubstitution(FontFamily), ActualFontStyle, ActualFontWeight, FontStretches.Normal);
			}
		}

		/// <summary>
		/// Angles up to 90 are returned as stored; larger stored values encode negative angles.
		/// Setting -30 stores 120, and reading 120 returns 90 - 120 = -30. Vertical text reports 0.
		/// </summary>
		public int Rotation {
			get { 
				if (StyleRecord == null)
					return 0;
				if (IsVertical)
					return 0;
				int o = StyleRecord.TextRotation;
				if (o <= 90)
					return o;
				return 90 - o;
			}
			set {
				StyleRecord r = newStyleRecord();
				if (value >= 0) {
					r.TextRotation = value;
				} else {
					r.TextRotation = 90 - value;
				}
				SetStyleRecord(r, CellProperty.Rotation, StringTable.Rotation);
			}
		}

		internal static Cell CreateCellWithRow(Row row) {
			return new Cell(row);
		}

		/// <summary>
		/// Same path as SetFormulaImp but without an undo scope, always with dynamic references,
		/// and with SetExpressionRecalc called without recalculation.
		/// </summary>
		internal void SetFormula(string value, bool recalc) {

			setDirty();
			if (string.IsNullOrEmpty(value)) {
				if (Workbook.CalculationProperties.CalculationMode != CalculationMode.Manual) {
					Value = null;
				}
				Expression = null;
				if (_extraData != null && _extraData.FormulaWithoutEqual != null) {
					_extraData.FormulaWithoutEqual = null;
					ForgetExtraData();
				}
				notifyFormulaChanged();
			} else {
				stabilize();
				if (this.Workbook.CalculationProperties.CalculationMode == CalculationMode.Manual && value.StartsWith("=")) {
					value = value.Substring(1);
					ExtraData.FormulaWithoutEqual = value;
				}
				else {
					ExpressionParser parser = new ExpressionParser(this.Worksheet, this, false, CellReferenceMode.Dynamic);
					Expression exp = parser.Expression(value);
					if (parser.Error != null) {
						return;
					}
					SetExpressionRecalc(exp, false);
				}
			}
		}

		public ConditionalFormatting ConditionalFormatting {
			get {
				return HasExtraData ? ExtraData.ConditionalFormatting : null;
			}
			// Setting null never allocates side data; the side data is released if nothing else
			// remains.
			set {
				if (value != null) {
					ExtraData.ConditionalFormatting = value;
				} else if (_extraData != null) {
					ExtraData.ConditionalFormatting = value;
					ForgetExtraData();
				}
			}
		}

		/// <summary>
		/// Dates are returned directly; doubles are treated as serial numbers and converted by the
		/// workbook; any other value gives null.
		/// </summary>
		internal DateTime? DateValue {
			get {
				object value = Value;
				if (value is DateTime) {
					return (DateTime)value;
				}
				if (value is double) {
					return Workbook.DoubleToDateTime((double)value);
				}
				return null;
			}
		}

		/// <summary>
		/// Starts from a clone of the cell's current borders and applies each flagged edge to that
		/// same copy. With no edge flag set, borders stays null, so a cell with borders has them
		/// cleared.
		/// </summary>
		internal void SetBorder(Border border, BorderType borderType) {
			Borders borders = null;
			if ((borderType & BorderType.LeftEdge) != 0) {
				borders = TransformBorders(borders, b => b.Left = border);
			}
			if ((borderType & BorderType.TopEdge) != 0) {
				borders = TransformBorders(borders, b => b.Top = border);
			}
			if ((borderType & BorderType.RightEdge) != 0) {
				borders = TransformBorders(borders, b => b.Right = border);
			}
			if ((borderType & BorderType.BottomEdge) != 0) {
				borders = TransformBorders(borders, b => b.Bottom = border);
			}
			if (borders != this.Borders) {
				this.Borders = borders;
			}
		}

		/// <summary>
		/// Only the first call clones, or creates new borders when the cell has none; later calls
		/// edit the same copy, so the cell's own Borders object is never modified.
		/// </summary>
		private Borders TransformBorders(Borders borders, Action<Borders> action) {
			Borders ret;
			if (borders != null) {
				ret = borders;
			} else {
				if (this.Borders == null) {
					ret = new Borders();
				} else {
					ret = this.Borders.Clone();
				}
			}
			action(ret);
			return ret;
		}

		internal Border GetActualBorder(BorderType borderType) {
			Borders b = this.ActualBorders;
			if (b == null) {
				return null;
			}
			return b.GetBorder(borderType);
		}

		/// <summary>
		/// Reads one SpreadsheetML cell element. The column comes from the r attribute or follows
		/// the previous column; the type defaults to Number and the style index to 0; children v, f
		/// and is are read in any order until none remain.
		/// </summary>
		internal void ReadXml(ReadContext context, int previousColumnIndex) {
			using (ReadContext context1 = context.Read("c")) {
				string range = context1.GetOptionalString("r");
				if (range != null) {
					this.parseRange(range);
				} else {
					this.Column = Row.Worksheet.Columns[previousColumnIndex + 1];
				}
				CellType type = context1.GetOptionalEnum<CellType>("t", CellType.Number);
				this.StyleRecord = Workbook.StyleSheet.StyleRecords[context1.GetOptionalInteger("s", 0)];
				bool stop = false;
				while (!stop) {
					switch (context1.ReaderLocalName) {
						case null:
							stop = true;
							break;
						case "v":
							ReadValue(context1, type);
							break;
						case "f":
							readFormula(context1);
							break;
						case "is":
							ReadInlineString(context1);
							break;
						default:
							// Unknown child elements stop loading with NotSupportedException.
							throw new NotSupportedException();
					}
				}
			}
		}

		private void ReadInlineString(ReadContext c) {
			Value = c.ReadElementAs<RichTextParagraph>("is");
		}

		/// <summary>
		/// Formulas are registered with the WorkbookResolver for parsing after load; a shared
		/// formula with text defines the group, one without text joins the group by its si index.
		/// </summary>
		private void readFormula(ReadContext c) {
			SerializationCellFormula f = c.ReadElement<SerializationCellFormula>();
			if (f.aca) {
				throw new NotImplementedException();
			}
			switch (f.Type) {
				case CellFormulaType.Normal:
					c.GetData<WorkbookResolver>().AddFormula(this, f.Text);
					break;
				case CellFormulaType.Shared:
					if (!string.IsNullOrEmpty(f.Text)) {
						c.GetData<WorkbookResolver>().AddSharedFormula(this, f.Reference, f.Text, f.si);
					} else {
						c.GetData<WorkbookResolver>().AddSharedFormulaRef(this, f.si);
					}
					break;
				case CellFormulaType.Array:
					if (!string.IsNullOrEmpty(f.Text)) {
						c.GetData<WorkbookResolver>().AddArrayFormula(this, f.Reference, f.Text, f.si);
					} else {
						throw new NotImplementedException();
					}
					break;
				case CellFormulaType.DataTable:
					throw new NotImplementedException();
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// An array formula is written only by its top-left cell, with the range in ref. For a
		/// shared expression, the first cell written records ref, a new si and the text; later
		/// cells write only the si the manager assigned.
		/// </summary>
		private void writeFormula(WriteContext context, string f) {
			ArrayFormulaReference arrayExp = this._expression as ArrayFormulaReference;
			if (arrayExp != null) {
				Range r = arrayExp.ArrayFormula.Range;
				if (r.TopLeft != this) {
					return;
				}
				using (WriteContext context1 = context.Write("f")) {
					context1.SetString("ref", r.Label);
					context1.SetEnum<CellFormulaType>("t", CellFormulaType.Array);
					context1.WriteString(f);
				}
				return;
			}
			SharedExpressionReference sharedExp = this._expression as SharedExpressionReference;
			if (sharedExp == null) {
				context.WriteElementString("f", f);
				return;
			}
			using (WriteContext context1 = context.Write("f")) {
				SharedFormulaManager mngr = context1.GetData<SharedFormulaManager>();
				context1.SetEnum<CellFormulaType>("t", CellFormulaType.Shared);
				if (!mngr.Contains(sharedExp.SharedExpression)) {
					context1.SetString("ref", sharedExp.SharedExpression.Address.Label);
					context1.SetInteger("si", mngr.Add(sharedExp.SharedExpression));
					context1.WriteString(sharedExp.GetText(new TextContext(new CellEvaluationContext(this))));
				} else {
					context1.SetInteger("si", mngr.Get(sharedExp.SharedExpression));
				}
			}
		}

		private void ReadValue(ReadContext c, CellType Type) {
			string localname = c.ReadElementString("v");
			switch (Type) {
				case CellType.SharedString:
					// Shared strings and numbers fill the value only when none is set yet; the
					// index refers into the workbook's shared string table.
					if (this.Value == null) {
						this.Value = this.Row.Worksheet.Workbook.SharedStrings[int.Parse(localname)];
					}
					break;
				case CellType.Number:
					if (this.Value == null) {
						this.Value = double.Parse(localname, System.Globalization.CultureInfo.InvariantCulture);
					}
					break;
				case CellType.Boolean:
					Value = GetBooleanValue(localname);
					break;
				case CellType.Error:
					Value = Error.Parse(localname);
					break;
				case CellType.FormulaString:
					Value = localname;
					break;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Skips empty cells. The style index is written only when not 0, the default, and the
		/// formula only when the target address equals the cell's own, so writing the cell
		/// elsewhere emits its value alone.
		/// </summary>
		internal void WriteXml(WriteContext context, CellAddress address) {
			if (this.IsEmpty) {
				return;
			}
			using (WriteContext c = context.Write(xmlName)) {
				c.SetString("r", address.Label);
				if (StyleRecord != null && StyleRecord.Id != 0) {
					c.SetInteger("s", StyleRecord.Id);
				}
				if (Value != null) {
					c.SetEnum<CellType>("t", getCellType());
				}
				string formula = FormulaWithoutEqual;
				if (formula != null && object.Equals(address, Address)) {
					writeFormula(c, formula);
				}
				if (Value != null) {
					if (Value is string) {
						// Rich text and plain strings without a formula are written as shared
						// string indexes; a formula's string result is written inline, matching
						// the FormulaString type.
						if (_extraData != null && this.ExtraData.Paragraph != null) {
							int sharedStringsIndex = Workbook.SharedStrings.GetIndex(ExtraData.Paragraph);
							c.WriteElementString("v", sharedStringsIndex.ToString());
						} else {
							string val = (string)Value;
							if (Formula == null) {
								int sharedStringsIndex = Workbook.SharedStrings.GetIndex(val);
								c.WriteElementString("v", sharedStringsIndex.ToString());
							} else {
								c.WriteElementString("v", val);
							}
						}
					} else if (Value is Error) {
						string text = ((Error)Value).Code;
						c.WriteElementString("v", text);
					} else if (Value is double || Value is float || Value is decimal) {
						c.WriteElementString("v", Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture));
					} else if (Value is int) {
						c.WriteElementString("v", Value.ToString());
					} else if (Value is DateTime) {
						// Dates are written as the workbook's serial number with invariant
						// formatting.
						c.WriteElementString("v", Workbook.ChangeType<double>((DateTime)Value).ToString(System.Globalization.CultureInfo.InvariantCulture));
					} else if (Value is Boolean) {
						if ((bool)Value) {
							c.WriteElementString("v", "1");
						} else {
							c.WriteElementString("v", "0");
						}
					} else {
						c.WriteElementString("v", Errors.ValueError.Code);
					}
				}
			}
		}

		/// <summary>
		/// Accepts only "1" and "0"; null or any other text throws NotSupportedException.
		/// </summary>
		internal static bool GetBooleanValue(string rawValue) {
			if (rawValue != null) {
				if (rawValue == "1") {
					return true;
				}
				if (rawValue == "0") {
					return false;
				}
			}
			throw new NotSupportedException();
		}
		#region ica IValue
		Office.Spreadsheet.Extensibility.IWorksheet Office.Spreadsheet.Extensibility.ICell.Worksheet {
			get { return Worksheet; }
		}

		Office.Spreadsheet.Extensibility.IRange Office.Spreadsheet.Extensibility.ICell.ToRange() {
			return new SingleCellRange(this);
		}

		object Office.Spreadsheet.Extensibility.ICell.Value {
			get { return Value; }
		}

		/// <summary>
		/// Walks every subexpression and matches function names with case-sensitive string
		/// equality.
		/// </summary>
		bool Office.Spreadsheet.Extensibility.ICell.ContainsFunction(string functionName) {
			Expression expression = Expression;
			if (expression == null) {
				return false;
			}
			foreach (Expression exp in ExpressionHelper.GetAllExpressions(expression)) {
				if (exp is FunctionInvokeExpression) {
					FunctionInvokeExpression fie = (FunctionInvokeExpression)exp;
					if (fie.Function.Name == functionName) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Row and column numbers are reported 1-based; color gives 1 when a background is set and
		/// 0 otherwise; unknown info types return the #VALUE! error.
		/// </summary>
		object Office.Spreadsheet.Extensibility.ICell.Info(string info_type) {
			Cell cell = this;
			switch (info_type) {
				case "address":
					return cell.Label;
				case "col":
					return cell.Column.Index + 1;
				case "color":
					return this.Background == null ? 0 : 1;
				case "contents":
					return this.Value;
				case "coord":
					return this.Label;
				case "filename":
					return this.Worksheet.Workbook.Document.FileName;
				case "format":
					return this.Format.Code;
				case "parentheses":
					throw new NotImplementedException();
				case "prefix":
					throw new NotImplementedException();
				case "protect":
					throw new NotImplementedException();
				case "row":
					return cell.Row.Index + 1;
				case "type":
					throw new NotImplementedException();
				case "width":
					return (int)cell.Column.ActualCharacterWidth;
			}
			return Errors.ValueError;
		}

		int Office.Spreadsheet.Extensibility.ICell.ColumnIndex {
			get {
				return Column.Index;
			}
		}

		int Office.Spreadsheet.Extensibility.ICell.RowIndex {
			get {
				return Row.Index;
			}
		}
		#endregion
		internal Expression Expression {
			get {
				return this._expression;
			}
			// Assigning the same instance returns early; otherwise recalculation happens only when
			// calculation is not manual.
			set {
				if (value == this._expression)
					return;
				SetExpressionRecalc(value, Workbook.CalculationProperties.CalculationMode != CalculationMode.Manual);
			}
		}

		void setExpressionValue(Expression value) {
			_expression = value;
		}

		/// <summary>
		/// The undo unit is recorded and old dependencies removed while _expression still holds the
		/// previous formula.
		/// </summary>
		internal void SetExpressionRecalc(Expression value, bool recalc) {
			if(UndoEnabled) {
				Workbook.AddUndoUnit(new SetCellExpressionUndoUnit(this));
			}
			ForgetDependents();
			if (_extraData != null) {
				_extraData.ForgetRangeDependencies();
			}

			// Constant input becomes a plain value and the expression is discarded.
			// SetValueAndFormat clears _expression before assigning Value, so its nested Value
			// assignment does not re-enter this method.
			if (value is ConstantExpression) {
				bool withPrefix = false;
				if (value is StringConstantExpression) {
					withPrefix = ((StringConstantExpression)value).WithPrefix;
				}
				// A number is replaced by its original text so SetValueAndFormat re-parses it and
				// can detect a matching number format.
				if (value is DoubleConstantExpression) {
					value = new StringConstantExpression(((DoubleConstantExpression)value).OriginalString);
				}
				object val = ((ConstantExpression)value).Value;
				// The time is moved onto the worksheet's zero date; seconds and an "am"/"pm" in
				// the typed text choose the format, so "9:30 pm" gets "h:mm AM/PM" and "9:30:15"
				// gets "h:mm:ss".
				if (value is TimeConstantExpression) {
					TimeConstantExpression t = (TimeConstantExpression)value;
					DateTime d = t.TypedValue;
					DateTime d2 = Office.Spreadsheet.Worksheet.ZeroDate;
					d = new DateTime(d2.Year, d2.Month, d2.Day, d.Hour, d.Minute, d.Second, d.Millisecond);
					SetValueAndFormat(d, false);
					string s = t.OriginalString.ToLower();
					bool useAmPm = s.Contains("am") || s.Contains("pm");
					if (d.Second == 0) {
						if (useAmPm) {
							this.Format = Office.Core.Format.Parse("h:mm AM/PM");
						} else {
							this.Format = Office.Core.Format.Parse("h:mm");
						}
					} else {
						if (useAmPm) {
							this.Format = Office.Core.Format.Parse("h:mm:ss AM/PM");
						} else {
							this.Format = Office.Core.Format.Parse("h:mm:ss");
						}
					}
				} else {
					// Fractions get a fraction format only while the cell still uses the General
					// format.
					if (value is FractionExpression && (Format == null || Format == Office.Core.Formats.General)) {
						SetValueAndFormat(val, false);
						this.Format = Office.Core.Format.Parse("# ?/?");
					} else {
						SetValueAndFormat(val, withPrefix);
					}
				}
				stabilize();
				_expression = null;
			} else {
				setExpressionValue(value);
				if (recalc) {
					// Only recalculating assignments copy a format from the referenced cells.
					CellFormatter.TrySetReferencedFormat(this, value);
				}
				// Clearing the formula also clears the value; the nested Value assignment sees no
				// expression left to clear.
				if (value == null) {
					Value = null;
					return;
				}

				AddDependents();
				if (value is ConstantExpression) {
					Value = ((ConstantExpression)value).Value;
					return;
				}
				if (recalc) {
					Recalculate();
				}

				// Placeholders become real cells so the formula stays in the worksheet.
				stabilize();
			}
		}

		internal DataBarInformation DataBar {
			get {
				return HasExtraData ? ExtraData.DataBar : null;
			}
			// Setting null never allocates side data; DataBar is raised either way.
			set {
				if(value==null) {
					if (_extraData != null) {
						_extraData.DataBar = value;
						ForgetExtraData();
					}
				} else {
					ExtraData.DataBar = value;
				}
				notifyNonRecordPropertyChanged("DataBar");
			}
		}

		internal ColorScaleInformation ColorScale {
			get {
				return HasExtraData ? ExtraData.ColorScale : null;
			}
			// Same pattern as DataBar: null clears without allocating, and ColorScale is raised
			// either way.
			set {
				if (value == null) {
					if (_extraData != null) {
						_extraData.ColorScale = value;
						ForgetExtraData();
					}
				} else {
					ExtraData.ColorScale = value;
				}
				notifyNonRecordPropertyChanged("ColorScale");
			}
		}

		internal DifferentialStyleRecord DifferentialStyleRecord {
			get {
				return HasExtraData ? _extraData.DifferentialStyleRecord : null;
			}
			set {
				// Clearing announces the Actual* properties only when side data existed; a
				// non-null record always announces them.
				if (value == null) {
					if (_extraData != null) {
						_extraData.DifferentialStyleRecord = null;
						ForgetExtraData();
						this.NotifyDifferentialStyleRecordChanged();
					}
				} else {
					ExtraData.DifferentialStyleRecord = value;
					this.NotifyDifferentialStyleRecordChanged();
				}
			}
		}

		private void NotifyDifferentialStyleRecordChanged() {
			this.notifyNonRecordPropertyChanged("DifferentialStyleRecord");
			this.notifyNonRecordPropertyChanged("ActualBackground");
			this.notifyNonRecordPropertyChanged("ActualForeground");
			this.notifyNonRecordPropertyChanged("ActualBorders");
			this.notifyNonRecordPropertyChanged("ActualFontStyle");
			this.notifyNonRecordPropertyChanged("ActualFontWeight");
			this.notifyNonRecordPropertyChanged("ActualFontUnderline");
		}

		/// <summary>
		/// Drops all conditional formatting data at once and announces every property derived from
		/// it; the argument is not read.
		/// </summary>
		internal void ResetConditionalFormatting(ConditionalFormatting c) {
			if (_extraData != null) {
				_extraData.ResetConditionalFormattingInformation();
				ForgetExtraData();
				NotifyDifferentialStyleRecordChanged();
				notifyNonRecordPropertyChanged("DataBar");
				notifyNonRecordPropertyChanged("ColorScale");
			}
		}
	}

	#endregion cell
}
