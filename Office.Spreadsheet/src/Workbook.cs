/*
 * Holds a spreadsheet's sheets, styles, theme, defined names, external links, data connections and
 * workbook-level settings, and reads and writes them as an Open XML package or as 2003 XML
 * spreadsheet markup. Undo goes through two UndoManager instances: a permanent one, and a preview
 * one that takes new undo units while it exists and is rolled back when preview mode ends. Reading
 * registers resolvers in the ReadContext, loads shared strings, theme and styles before the
 * workbook element, reads sheets inside a WorkbookCalculationDisabler scope, and then resolves
 * references. Writing emits the styles, theme and sheet parts first so their relationship ids can
 * be listed in the workbook element, then shared strings and connections. A CalculationDisabler
 * can collect cells that need recalculation and compute them in one chain when it is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Xml;
using Office.Chart;
using Office.Core;
using Office.Core.Serialization;
using Office.Drawing;
using Office.Drawing.Serialization;
using Office.Spreadsheet.Chart;
using Office.Spreadsheet.Expressions;
using Office.Spreadsheet.Extensibility;
using Office.Spreadsheet.Office2003;
using Office.Spreadsheet.Parsing;
using Office.Spreadsheet.PivotTable;
using Office.Vml.Serialization;

namespace Office.Spreadsheet
{
	public class Workbook : IOfficeXmlSerializable, INotifyPropertyChanged, IThemedElement, IReferenceFactory, Extensibility.IWorkbook, IFormatValueConverter, IOffice2003XmlSerializable
	{
		/// <summary>
		/// IncrementRowColumnGeneration assigns the value returned by Increment back to this field;
		/// the count starts at 0.
		/// </summary>
		internal RowColumnGeneration RowColumnGeneration = new RowColumnGeneration(0);

		internal CalculationManager CalculationManager = new CalculationManager();

		/// <summary>
		/// The same relationship type is used to find the shared strings part on read and to create
		/// it on write.
		/// </summary>
		private const string sharedStringRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings";

		private readonly SpreadsheetDocument _document;

		private CalculationProperties _calcPr;

		private List<CustomWorkbookView> _customWorkbookViews;

		private readonly List<ExternalLink> _externalLinks = new List<ExternalLink>();

		private readonly List<FileRecoveryProperties> _fileRecoveryPr = new List<FileRecoveryProperties>();

		private FileVersion _fileVersion;

		/// <summary>
		/// Cached result of MaximumDigitWidth; null means not yet measured. The Theme setter clears
		/// it because the measurement uses the theme's minor font.
		/// </summary>
		private Double? _maximumDigitWidthCache;

		private string _name;

		private NameManager _nameManager;

		private const string stylesRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";

		private readonly UndoManager _permanentUndoManager = new UndoManager();

		/// <summary>
		/// Non-null only while in preview mode; InPreviewMode is derived from this field alone.
		/// </summary>
		private UndoManager _previewUndoManager;

		/// <summary>
		/// The theme's PropertyChanged handler lives on this wrapper, which holds the workbook
		/// through a WeakReference, so the subscription refers to the workbook only weakly. It is
		/// closed when the theme is replaced and in the finalizer.
		/// </summary>
		private WorkbookWeakReference _selfWeakReference;

		/// <summary>
		/// Rebuilt by ReadSheets from the sheets element and by WriteXml from the sheets actually
		/// written.
		/// </summary>
		private List<SheetInfo> _sheetInfos;

		private readonly ObservableCollection<Sheet> _sheets = new ObservableCollection<Sheet>();

		private SmartTagProperties _smartTagPr;

		private StyleSheet _styleSheet;

		private Theme _theme;

		private EventHandler<LinkNavigateEventArgs> _cellLinkNavigate;

		public event EventHandler<LinkNavigateEventArgs> CellLinkNavigate
		{
			add { _cellLinkNavigate += value; }
			remove { _cellLinkNavigate -= value; }
		}

		/// <summary>
		/// Raises CellLinkNavigate with this workbook as sender; does nothing when no handler is
		/// attached.
		/// </summary>
		internal void InvokeCellLinkNavigate(LinkNavigateEventArgs e)
		{
			if (_cellLinkNavigate != null) _cellLinkNavigate(this, e);
		}

		private WorkbookView _view;

		private WebPublishing _webPublishing;

		private readonly List<WebPublishObject> _webPublishObjects = new List<WebPublishObject>();

		private WorkbookProperties _workbookPr;

		private WorkbookProtection _workbookProtection;

		/// <summary>
		/// While non-null, both CreateUndoScope overloads and CreateRangeUndoScope return null, so
		/// no second scope is opened inside the current one.
		/// </summary>
		internal UndoUnitScope CurrentUndoScope { get; set; }

		public Office.Core.Serialization.ExtensionElement Extension { get; set; }

		/// <summary>
		/// Reads the active manager, so during preview this reports the preview stack, not the
		/// permanent one.
		/// </summary>
		internal bool CanUndo
		{
			get { return UndoManager.IsEnabled && UndoManager.UndoStack.Count > 0;}
		}

		internal bool CanRedo
		{
			get { return UndoManager.IsEnabled && UndoManager.RedoStack.Count > 0;}
		}

		#region Properties

		/// <summary>
		/// Shared parser used by IsValidName to reject names that would parse as cell references.
		/// </summary>
		private static readonly A1NamingConvention A1Nc = new A1NamingConvention();

		private PropertyChangedEventHandler _propertyChanged;

		private List<Data.DataConnection> _connections = new List<Data.DataConnection>();

		/// <summary>
		/// The 2003 XML reader switches this to R1C1 for the duration of the read and restores A1
		/// afterwards.
		/// </summary>
		private CellNamingConvention _namingConvention = CellNamingConventions.A1NamingConvention;

		private EventHandler _themeChanged;

		private List<SmartTagType> _smartTagTypes = new List<SmartTagType>();

		/// <summary>
		/// The style sheet is created before the view. The null check runs before any field is set,
		/// so a rejected call leaves nothing half-built.
		/// </summary>
		internal Workbook(SpreadsheetDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			_styleSheet = new StyleSheet(this);
			_document = document;
			View = new WorkbookView(this);
			// Reading Theme makes its getter install the built-in default theme during
			// construction, which also subscribes the workbook to that theme's property changes.
			Theme defaultTheme = Theme;
		}

		public IEnumerable<CellStyle> BuiltInStyles
		{
			get { return _styleSheet.BuiltInStyles; }
		}

		/// <summary>
		/// Enumerates the style sheet's collection lazily, so each iteration sees its current
		/// contents.
		/// </summary>
		public IEnumerable<CellStyle> Styles
		{
			get
			{
				foreach (CellStyle info in _styleSheet.Styles)
				{
					yield return info;
				}
			}
		}

		/// <summary>
		/// Created on first access, so DefinedNames and anything else routed through it work on a
		/// fresh workbook.
		/// </summary>
		internal NameManager NameManager
		{
			get
			{
				if (_nameManager == null)
				{
					_nameManager = new NameManager(this);
				}
				return _nameManager;
			}
		}

		internal ColorScheme ColorScheme
		{
			get
			{
				// Goes through the Theme getter, which installs the default theme when none is
				// set.
				Theme t = Theme;
				if (t == null) return null;
				return t.ColorScheme;
			}
		}

		/// <summary>
		/// Empty here; virtual so a derived type can supply its own prefix.
		/// </summary>
		internal virtual string InternalPrefix
		{
			get { return ""; }
		}

		/// <summary>
		/// Measures the digits 0 to 9 in the theme's minor Latin font at size 14 with the current
		/// culture, keeps the widest, and truncates it. For example, if the widest digit measures
		/// 8.4, the result is 8. The value is cached until the Theme setter clears it.
		/// </summary>
		internal double MaximumDigitWidth
		{
			get
			{
				if (_maximumDigitWidthCache == null)
				{
					double maxSize = 0;
					Typeface typeface = new Typeface(FontFamily, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal, System.Windows.FontStretches.Normal);
					for (int i = 0; i <= 9; i++)
					{
						FormattedText ft = new FormattedText(
							i.ToString(), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
							typeface, 14,
							System.Windows.Media.Brushes.Black);
						maxSize = Math.Max(maxSize, ft.Width);
					}
					// Truncation drops the fraction rather than rounding, so 8.9 also becomes 8.
					maxSize = Math.Truncate(maxSize);
					_maximumDigitWidthCache = maxSize;
				}
				return _maximumDigitWidthCache.Value;
			}
		}

		/// <summary>
		/// Turning preview on creates a separate manager, and because UndoManager then returns it,
		/// the theme is pointed at the preview manager. Turning it off undoes every preview unit
		/// and points the theme back at the permanent manager.
		/// </summary>
		internal bool InPreviewMode
		{
			get { return _previewUndoManager != null; }
			set
			{
				// Setting the current value is a no-op, so a repeated false never reaches the
				// rollback loop with a null manager.
				if (InPreviewMode == value) return;

				if (value)
				{
					if (_previewUndoManager == null)
					{
						_previewUndoManager = new UndoManager();
					}
					if (Theme != null)
						Theme.UndoManager = UndoManager;
				}
				else
				{
					// Every change recorded during preview is undone, newest first, before the
					// manager is dropped. Nulling the field first would lose those units and leave
					// the preview edits applied.
					while (_previewUndoManager.UndoStack.Count > 0)
						_previewUndoManager.Undo();
					_previewUndoManager = null;
					if (Theme != null)
						Theme.UndoManager = UndoManager;
				}
			}
		}

		/// <summary>
		/// The preview manager takes precedence whenever it exists; otherwise the permanent one is
		/// used.
		/// </summary>
		public UndoManager UndoManager
		{
			get
			{
				if (_previewUndoManager != null)
					return _previewUndoManager;
				else
					return _permanentUndoManager;
			}
		}

		/// <summary>
		/// Affects only the currently active manager, so during preview it leaves the permanent
		/// manager's setting untouched.
		/// </summary>
		public bool UndoEnabled
		{
			get { return UndoManager.IsEnabled; }
			set { UndoManager.IsEnabled = value; }
		}

		/// <summary>
		/// Goes through the Theme getter, so a default theme is installed if none has been set.
		/// </summary>
		public FontFamily FontFamily
		{
			get { return Theme.FontScheme.MinorFont.Latin; }
		}

		public ObservableCollection<Sheet> Sheets
		{
			get { return _sheets; }
		}

		public WorkbookView View
		{
			get { return _view; }
			set { _view = value; }
		}

		public SpreadsheetDocument Document
		{
			get { return _document; }
		}

		internal CellNamingConvention NamingConvention
		{
			get { return _namingConvention; }
		}

		/// <summary>
		/// WriteXml replaces this with a new instance; ReadXml fills it from the shared strings
		/// part.
		/// </summary>
		internal SharedStrings SharedStrings { get; set; }

		public FileSharing FileSharing { get; set; }

		public StyleSheet StyleSheet
		{
			get { return _styleSheet; }
			set { _styleSheet = value; }
		}

		internal List<ExternalLink> ExternalLinks
		{
			get { return _externalLinks; }
		}

		public List<Data.DataConnection> Connections
		{
			get { return _connections; }
			set { _connections = value; }
		}

		/// <summary>
		/// Setting Name raises PropertyChanged for "Name" even when the value is unchanged.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				notifyPropertyChanged("Name");
			}
		}

		public List<WebPublishObject> WebPublishObjects
		{
			get { return _webPublishObjects; }
		}

		public WebPublishing WebPublishing
		{
			get { return _webPublishing; }
			set { _webPublishing = value; }
		}

		public List<CustomWorkbookView> CustomWorkbookViews
		{
			// Stays null until ReadXml assigns the list read from customWorkbookViews.
			get { return _customWorkbookViews; }
		}

		public WorkbookProtection Protection
		{
			get { return _workbookProtection; }
			set
			{
				_workbookProtection = value;
				notifyPropertyChanged("Protection");
			}
		}

		public List<SmartTagType> SmartTagTypes
		{
			get { return _smartTagTypes; }
			set { _smartTagTypes = value; }
		}

		public SmartTagProperties SmartTagProperties
		{
			get { return _smartTagPr; }
			set
			{
				_smartTagPr = value;
				notifyPropertyChanged("SmartTagProperties");
			}
		}

		/// <summary>
		/// Whenever the backing field is null, the next get creates and keeps a default
		/// CalculationProperties instance.
		/// </summary>
		public CalculationProperties CalculationProperties
		{
			get
			{
				if (_calcPr == null)
				{
					_calcPr = new CalculationProperties();
				}
				return _calcPr;
			}
			set { _calcPr = value; }
		}

		/// <summary>
		/// Backed by the NameManager's collection, which is created on first use.
		/// </summary>
		public ObservableCollection<DefinedName> DefinedNames
		{
			get { return NameManager.definedNames; }
		}

		public WorkbookProperties Properties
		{
			get { return _workbookPr; }
			set { _workbookPr = value; }
		}

		public FileVersion FileVersion
		{
			get { return _fileVersion; }
			set
			{
				_fileVersion = value;
				notifyPropertyChanged("FileVersion");
			}
		}

		public List<FileRecoveryProperties> FileRecoveryProperties
		{
			get { return _fileRecoveryPr; }
		}

		#endregion

		public event PropertyChangedEventHandler PropertyChanged
		{
			add { _propertyChanged += value; }
			remove { _propertyChanged -= value; }
		}

		/// <summary>
		/// These factory methods give chart data range-backed references, whichever chart code asks
		/// this workbook through IReferenceFactory.
		/// </summary>
		NumericReference IReferenceFactory.CreateNumericReference()
		{
			return new RangeNumericReference();
		}

		StringReference IReferenceFactory.CreateStringReference()
		{
			return new RangeStringReference();
		}

		MultiLevelStringReference IReferenceFactory.CreateMultiLevelStringReference()
		{
			return new RangeMultiLevelStringReference();
		}

		/// <summary>
		/// The getter installs the built-in default theme with undo disabled, so lazy creation
		/// records no undo unit. The setter records the old theme for undo, clears the digit-width
		/// cache, raises ThemeChanged, detaches from the old theme, stores a clone, raises
		/// PropertyChanged for Theme and FontFamily, tells every column its width changed, and
		/// subscribes to the new theme.
		/// </summary>
		public Theme Theme
		{
			get
			{
				if (_theme == null)
				{
					using (new UndoManagerDisabler(UndoManager))
					{
						Theme = BuiltInThemes.DefaultTheme;
					}
				}
				return _theme;
			}
			set
			{
				// CreateUndoScope returns null when a scope is already open or undo is off; a
				// using block over null skips Dispose, so that case needs no separate branch.
				UndoUnitScope scope = CreateUndoScope(StringTable.Theme);
				using (scope)
				{
					if (UndoManager.IsEnabled)
						UndoManager.Add(new SetThemeUndoUnit(this, _theme));
					_maximumDigitWidthCache = null;
					// ThemeChanged is raised before _theme changes, so handlers that read Theme
					// still see the old theme.
					if (_themeChanged != null)
						_themeChanged(this, new EventArgs());
					// Detaches the weak-reference handler from the theme it was created for.
					if (_theme != null)
						_selfWeakReference.Close();
					// Stores value.Clone() rather than value itself; a null value clears the
					// theme.
					_theme = value == null ? null : value.Clone();
					notifyPropertyChanged("Theme");
					notifyPropertyChanged("FontFamily");
					// Every column of every worksheet raises a width change, since the cached
					// digit width was cleared above.
					foreach (Worksheet ws in Sheets.OfType<Worksheet>())
					{
						foreach (Column col in ws.Columns)
						{
							col.RaiseWidthChange();
						}
					}
					if (_theme != null)
					{
						// The handler goes through the weak-reference wrapper, and the theme is
						// given the active undo manager so its own edits are recorded there.
						_theme.PropertyChanged += ensureWeakReference(_theme).ValuePropertyChanged;
						_theme.UndoManager = UndoManager;
					}
				}
			}
		}

		/// <summary>
		/// The setter calls recalcForNewName immediately. Setting true recalculates cells holding
		/// errors at once, while setting false makes that call return early.
		/// </summary>
		internal bool RecalcOnNewName
		{
			get { return _recalcOnNewName; }
			set
			{
				_recalcOnNewName = value;
				recalcForNewName();
			}
		}

		public event EventHandler ThemeChanged
		{
			add { _themeChanged += value; }
			remove { _themeChanged -= value; }
		}

		/// <summary>
		/// Removes only the first name equal to the argument under case-sensitive comparison; an
		/// unknown name is ignored.
		/// </summary>
		public void RemoveDefinedName(string name)
		{
			if (String.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name");
			}
			DefinedName additionalName = DefinedNames.FirstOrDefault(n => n.Name == name);
			if (additionalName != null)
			{
				DefinedNames.Remove(additionalName);
			}
		}

		/// <summary>
		/// Registers this workbook under three lookup types so elements read in this context can
		/// find it as theme source, as workbook and as reference factory.
		/// </summary>
		internal void AddToReadContext(ReadContext context)
		{
			context.AddData<IThemedElement>(this);
			context.AddData<Workbook>(this);
			context.AddData<IReferenceFactory>(this);
		}

		private const string xmlName = "workbook";

		/// <summary>
		/// Case-insensitive: "sheet1" matches a sheet named "Sheet1".
		/// </summary>
		internal bool HasWorksheetName(string s)
		{
			foreach (Sheet sheet in Sheets)
			{
				if (String.Compare(sheet.Name, s, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Marks the document dirty, names the sheet with the first free number counting from 1,
		/// and makes it active only if it is the first sheet.
		/// </summary>
		public Worksheet AddWorksheet()
		{
			_document.SetDirty();
			Worksheet sheet = new Worksheet(this, new SheetInfo(GetAvailableName(1)));
			sheet.SetDefaults();
			Sheets.Add(sheet);
			if (Sheets.Count == 1)
			{
				View.ActiveSheet = sheet;
			}
			return sheet;
		}

		public Chartsheet AddChartsheet()
		{
			_document.SetDirty();
			Chartsheet chartsheet = new Chartsheet(this, new SheetInfo(GetAvailableName(1)));
			Sheets.Add(chartsheet);
			if (Sheets.Count == 1)
			{
				View.ActiveSheet = chartsheet;
			}
			return chartsheet;
		}

		internal VbModule AddVbModule()
		{
			_document.SetDirty();
			VbModule module = new VbModule(this, new SheetInfo(GetAvailableName(1)));
			Sheets.Add(module);
			if (Sheets.Count == 1)
			{
				View.ActiveSheet = module;
			}
			return module;
		}

		/// <summary>
		/// A negative index is clamped to 0. The name search starts at index + 1, so inserting at
		/// index 2 tries number 3 first. ObservableCollection.Insert throws if the index exceeds
		/// Sheets.Count.
		/// </summary>
		internal Worksheet InsertWorksheet(int index)
		{
			_document.SetDirty();
			index = Math.Max(index, 0);
			Worksheet sheet = new Worksheet(this, new SheetInfo(GetAvailableName(index + 1)));
			sheet.SetDefaults();
			Sheets.Insert(index, sheet);
			if (Sheets.Count == 1)
			{
				View.ActiveSheet = sheet;
			}
			return sheet;
		}

		/// <summary>
		/// name is a format string with a {0} slot. The counter rises until no sheet matches
		/// case-insensitively. For example, with "Sheet{0}", index 1 and sheets "Sheet1" and
		/// "sheet2", it tries 1 and 2 and returns "Sheet3".
		/// </summary>
		internal string GetAvailableName(int index, string name)
		{
			int i = index;
			for (; HasWorksheetName(string.Format(name, i)); i++)
			{
			}
			return string.Format(name, i);
		}

		internal string GetAvailableName(int index)
		{
			return GetAvailableName(index, StringTable.DefaultSheetName);
		}

		/// <summary>
		/// Tries, in order: quoted names with the apostrophes stripped, an exact match, a
		/// case-insensitive match, the "[n]Sheet" form, and the "path[book]Sheet" form. Returns
		/// null when nothing matches, or when the matching sheet is not a Worksheet, because of the
		/// as cast.
		/// </summary>
		internal Worksheet GetWorksheet(string name)
		{
			if (name == null) return null;
			string trim = name.Trim();
			if (trim.StartsWith("'") || trim.EndsWith("'"))
			{
				name = name.Trim();
			}
			// All leading and trailing apostrophes are trimmed and the lookup recurses, for
			// example "'My Data'" becomes "My Data".
			if (name.Length > 0 && name[0] == '\'')
			{
				return GetWorksheet(name.Trim(new char[] {'\''}));
			}
			// An exact match is preferred before a case-insensitive one, so with "Data" and "DATA"
			// both present, "DATA" finds its own sheet.
			foreach (Sheet sheet in Sheets)
			{
				if (sheet.Name == name)
				{
					return sheet as Worksheet;
				}
			}
			foreach (Sheet sheet in Sheets)
			{
				if (String.Compare(sheet.Name, name, true) == 0)
				{
					return sheet as Worksheet;
				}
			}
			// For example, "[2]Prices" splits into "2" and "Prices". 0 means this workbook, and
			// any other number selects ExternalLinks[n - 1] through GetExternalLink and looks up
			// the sheet in that link's book.
			if (name.StartsWith("["))
			{
				name = name.Substring(1);
				string[] tmp = name.Split(']');
				int id;
				if (int.TryParse(tmp[0], out id))
				{
					if (id == 0)
					{
						return GetWorksheet(tmp[1]);
					}
					else
					{
						ExternalLink link = GetExternalLink(id);
						return link.ExternalBook.GetWorksheet(tmp[1]);
					}
				}
			}
			// For example, "C:\dir\[Book.xlsx]Sheet1" gives before "C:\dir\", the bracketed
			// "Book.xlsx" and after "Sheet1". The link is found by the joined path
			// "C:\dir\Book.xlsx".
			if (name.Contains("["))
			{
				int beginImposibleName = name.IndexOf('[');
				int endImposibleName = name.IndexOf(']', beginImposibleName);
				if (endImposibleName > 0)
				{
					var before = name.Substring(0, beginImposibleName);
					var impossibleName = name.Substring(beginImposibleName + 1, endImposibleName - beginImposibleName - 1);
					var after = name.Substring(endImposibleName + 1, name.Length - endImposibleName - 1);
					var link = getExternalLink(before + impossibleName);
					if (link == null)
						return null;
					return link.ExternalBook.GetWorksheet(after);
				}
			}
			return null;
		}

		private bool _recalcOnNewName = true;

		/// <summary>
		/// Detaches the theme handler so the theme no longer calls into the wrapper.
		/// </summary>
		~Workbook()
		{
			if (_selfWeakReference != null)
			{
				_selfWeakReference.Close();
				_selfWeakReference = null;
			}
		}

		/// <summary>
		/// The wrapper is created once and bound to the theme passed on that first call; later
		/// calls return the same wrapper whatever theme they pass.
		/// </summary>
		private WorkbookWeakReference ensureWeakReference(Office.Drawing.Theme theme)
		{
			if( _selfWeakReference == null )
				_selfWeakReference = new WorkbookWeakReference(this, theme);
			return _selfWeakReference;
		}

		/// <summary>
		/// Forwards theme property changes to the workbook while it is still alive; after the
		/// workbook is collected, notifications are dropped.
		/// </summary>
		private class WorkbookWeakReference
		{
			readonly WeakReference _workbookReference;
			readonly Theme _theme;

			public WorkbookWeakReference(Workbook wb, Theme theme)
			{
				_workbookReference = new WeakReference(wb);
				_theme = theme;
			}
			internal void ValuePropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				if (_workbookReference.IsAlive)
				{
					Workbook wb = (Workbook)_workbookReference.Target;
					wb.valuePropertyChangedprotected(sender, e);
				}
			}
			internal void Close()
			{
				_theme.PropertyChanged -= ValuePropertyChanged;
			}
		}

		/// <summary>
		/// Only FontScheme changes matter here: each non-volatile cell of each worksheet has its
		/// cached font family invalidated. Other theme properties are ignored.
		/// </summary>
		private void valuePropertyChangedprotected(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "FontScheme")
			{
				foreach (Worksheet ws in Sheets.OfType<Worksheet>())
				{
					foreach (Cell cell in ws.NonVolatileCells)
					{
						cell.InvalidateFontFamily();
					}
				}
			}
		}

		/// <summary>
		/// Adds three worksheets, then clears the dirty flag that AddWorksheet set, so a new
		/// workbook starts unmodified.
		/// </summary>
		public static Workbook Create(SpreadsheetDocument document)
		{
			Workbook wb = new Workbook(document);
			for (int i = 1; i <= 3; i++)
			{
				wb.AddWorksheet();
			}
			wb.Document.SetNotDirty();
			return wb;
		}

		/// <summary>
		/// No sheets are added; the caller fills Sheets.
		/// </summary>
		internal static Workbook CreateEmpty(SpreadsheetDocument document)
		{
			Workbook wb = new Workbook(document);
			wb.Document.SetNotDirty();
			return wb;
		}

		/// <summary>
		/// The sheet that moves into the removed sheet's index becomes active. For example, with
		/// three sheets and index 1 active, the former third sheet becomes active. Removing the
		/// last sheet leaves newIndex at -1, so no new active sheet is set.
		/// </summary>
		public void RemoveActiveSheet()
		{
			int index = Sheets.IndexOf(_view.ActiveSheet);
			int newIndex = -1;
			if (index < Sheets.Count - 1)
			{
				newIndex = index;
			}
			Sheets.Remove(_view.ActiveSheet);
			if (newIndex >= 0)
			{
				View.ActiveSheet = Sheets[newIndex];
			}
		}

		private void notifyPropertyChanged(string propertyName)
		{
			if (_propertyChanged != null)
			{
				_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Rejects null or empty names. Accepts built-in names before the character check, then
		/// allows only letters, digits, '_' and '.', and finally rejects anything that parses as a
		/// cell reference. For example, "Tax_Rate" passes, "B12" fails as a reference and "My Name"
		/// fails on the space.
		/// </summary>
		internal bool IsValidName(string s, Worksheet caller)
		{
			if (String.IsNullOrEmpty(s)) return false;

			if (BuiltInDefinedNames.IsBuiltInName(s)) return true;

			foreach (var c in s)
			{
				if (!(Char.IsLetterOrDigit(c) || c == '_' || c == '.')) return false;
			}

			CellReference cr;
			if (caller == null)
			{
				// With no caller, the reference is parsed at workbook level; otherwise it is
				// parsed relative to the caller's worksheet.
				if (A1Nc.TryParseCellReference(s, null, this, out cr))
					return false;
			}
			else
			{
				if (A1Nc.TryParseWorksheetCellReference(s, null, caller, out cr))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Throws for an invalid name. In the same LocalSheet scope, it removes any existing name
		/// with the same Name or the same Formula, then adds the new one and recalculates error
		/// cells. For example, adding "Total" = "Sheet1!$A$1" also drops a same-scope "Sum" with
		/// that formula.
		/// </summary>
		internal void AddDefinedName(DefinedName definedName)
		{
			if (!IsValidName(definedName.Name, null))
				throw new ArgumentException("definedName");

			var removeList = new List<DefinedName>();
			foreach (var name in DefinedNames)
			{
				//Check if some name existed with the String. If yes remove it
				if (name.Name == definedName.Name || name.Formula == definedName.Formula)
				{
					//check that both are defined on the same sheet
					if (name.LocalSheet == definedName.LocalSheet)
						removeList.Add(name);
				}
			}
			// Removal happens after the scan because removing from DefinedNames while enumerating
			// it would invalidate the enumerator.
			foreach (var name in removeList)
			{
				DefinedNames.Remove(name);
			}
			DefinedNames.Add(definedName);
			recalcForNewName();
		}

		/// <summary>
		/// Only cells whose value is an Error are recalculated; other cells are left as they are.
		/// </summary>
		private void recalcForNewName()
		{
			if (!RecalcOnNewName) return;

			foreach (var nonEmptyCell in getNonEmptyCells())
			{
				if (nonEmptyCell.Value is Error)
					nonEmptyCell.Recalculate();
			}
		}

		/// <summary>
		/// Lazy: cells are fetched worksheet by worksheet as the caller enumerates.
		/// </summary>
		private IEnumerable<Cell> getNonEmptyCells()
		{
			foreach (var ws in Sheets.OfType<Worksheet>())
			{
				foreach (var cell in ws.GetCells())
				{
					yield return cell;
				}
			}
		}

		/// <summary>
		/// Returns null when a scope is already open, or when undo is disabled outside preview. In
		/// preview mode the scope goes to the preview manager regardless of IsEnabled.
		/// </summary>
		internal UndoUnitScope CreateUndoScope(string name)
		{
			if (CurrentUndoScope != null) return null;
			if (InPreviewMode)
				return new UndoUnitScope(new CompositeUndoUnit(name), this, _previewUndoManager);
			if (CurrentUndoScope != null) return null;//prevent nested undo scopes
			if (!UndoManager.IsEnabled) return null;
			return new UndoUnitScope(new CompositeUndoUnit(name), this, UndoManager);
		}

		/// <summary>
		/// Same rules as CreateUndoScope(string), but the composite unit is a RangeUndoUnit for the
		/// given range and property.
		/// </summary>
		internal UndoUnitScope CreateRangeUndoScope(Range range, CellProperty property)
		{
			if (CurrentUndoScope != null) return null;
			if (InPreviewMode)
				return new UndoUnitScope(new RangeUndoUnit(range, property), this, _previewUndoManager);
			if (!UndoManager.IsEnabled) return null;
			return new UndoUnitScope(new RangeUndoUnit(range, property), this, UndoManager);
		}

		/// <summary>
		/// This overload has no preview branch; during preview UndoManager already returns the
		/// preview manager, but its IsEnabled flag is checked here.
		/// </summary>
		internal UndoUnitScope CreateUndoScope(ICompositeUndoUnit u)
		{
			if (CurrentUndoScope != null) return null;
			if (u == null) return null;
			if (!UndoManager.IsEnabled) return null;
			return new UndoUnitScope(u, this, UndoManager);
		}

		/// <summary>
		/// In preview the unit is always recorded; otherwise it is dropped when the permanent
		/// manager is disabled.
		/// </summary>
		internal void AddUndoUnit(IUndoUnit u)
		{
			if (InPreviewMode)
			{
				_previewUndoManager.Add(u);
				return;
			}
			if (!UndoManager.IsEnabled)
				return;
			UndoManager.Add(u);
		}

		public void Undo(IUndoUnit undoUnit) { UndoManager.Undo(undoUnit); }

		public void Undo() { UndoManager.Undo(); }

		public void Redo(IUndoUnit undoUnit) { UndoManager.Redo(undoUnit); }

		public void Redo() { UndoManager.Redo(); }

		/// <summary>
		/// Returns null when GetRangeReference does; exceptions from it propagate.
		/// </summary>
		internal Range GetRange(string formula)
		{
			RangeReference r = GetRangeReference(formula);
			if (r != null)
				return r.Range;
			return null;
		}

		/// <summary>
		/// Parses "=" + formula with dynamic references and strips enclosing parentheses. A range
		/// or single cell is returned directly. Otherwise the text is matched against defined names
		/// and the name's formula is resolved recursively. For example, "(A1:B2)" yields a range,
		/// and "Totals" recurses on that name's Formula. Text that matches no name throws
		/// NotImplementedException.
		/// </summary>
		internal RangeReference GetRangeReference(string formula)
		{
			CompositeFormula definedFormula = default(CompositeFormula);
			ExpressionParser parser = new ExpressionParser(this, false, CellReferenceMode.Dynamic);
			Expression exp = parser.Expression("=" + formula);
			exp = ParenthesizedExpression.UnfoldedParenthesisExpression(exp);
			if (exp is RangeReferenceExpression)
			{
				return ((RangeReferenceExpression)exp).RangeReference;
			}
			else if (exp is CellReferenceExpression)
			{
				CellReferenceExpression cre = (CellReferenceExpression)exp;
				return new SingleCellRangeReference(cre.CellReference);
			}
			definedFormula = new CompositeFormula(formula);
			if (definedFormula.IsError) return null;

			DefinedName name = DefinedNames.FirstOrDefault(nn => nn.Name == definedFormula.Formula);
			if (name != null)
			{
				return GetRangeReference(name.Formula);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Forwards to the explicit IOfficeXmlSerializable implementation, which cannot be called
		/// on the class type directly.
		/// </summary>
		internal void ReadXml(ReadContext context)
		{
			IOfficeXmlSerializable serializable = this;
			serializable.ReadXml(context);
		}

		/// <summary>
		/// Linear search by Id; throws InvalidOperationException when no connection has that id.
		/// </summary>
		internal Data.DataConnection GetConnectionById(int i)
		{
			foreach (Data.DataConnection con in Connections)
			{
				if (con.Id == i)
					return con;
			}
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Adds straight to DefinedNames without the IsValidName check, duplicate removal and
		/// recalculation that AddDefinedName performs.
		/// </summary>
		public DefinedName DefineName(string name, string formula)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name");
			}
			if (string.IsNullOrEmpty(formula))
			{
				throw new ArgumentException("formula");
			}
			DefinedName newName = new DefinedName(this);
			newName.Name = name;
			newName.Formula = formula;
			DefinedNames.Add(newName);
			return newName;
		}

		/// <summary>
		/// The range must belong to a worksheet of this workbook; its FullLabel becomes the
		/// formula.
		/// </summary>
		public DefinedName DefineName(string name, Range range)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name");
			}
			if (range == null)
			{
				throw new ArgumentNullException("range");
			}
			if (range.Worksheet.Workbook != this)
			{
				throw new ArgumentException("range");
			}
			DefinedName newName = new DefinedName(this);
			newName.Name = name;
			newName.Formula = range.FullLabel;
			DefinedNames.Add(newName);
			return newName;
		}

		/// <summary>
		/// Stores a parsed Expression instead of formula text; the same name checks apply.
		/// </summary>
		internal DefinedName DefineName(string name, Expression expression)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name");
			}
			if (expression == null)
			{
				throw new ArgumentException("expression");
			}
			DefinedName newName = new DefinedName(this);
			newName.Name = name;
			newName.Expression = expression;
			DefinedNames.Add(newName);
			return newName;
		}

		/// <summary>
		/// Behaves as RemoveDefinedName: case-sensitive, first match only, unknown names ignored.
		/// </summary>
		public void RemoveDefinendName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name");
			}
			DefinedName additionalName = DefinedNames.FirstOrDefault(n => n.Name == name);
			if (additionalName != null)
			{
				DefinedNames.Remove(additionalName);
			}
		}

		/// <summary>
		/// Ids are 1-based, so id 1 returns ExternalLinks[0].
		/// </summary>
		internal ExternalLink GetExternalLink(int id)
		{
			return ExternalLinks[id - 1];
		}

		/// <summary>
		/// Three passes, each returning the first hit: document Name equal to the normalized path,
		/// then FileName equal to it, then normalized FileName equal to it. Returns null when all
		/// fail.
		/// </summary>
		private ExternalLink getExternalLink(string path)
		{
			string path2 = normalizedPath(path);
			var link = ExternalLinks.FirstOrDefault(l => l.ExternalBook.Document.Name == path2);
			if (link == null)
				link = ExternalLinks.FirstOrDefault(l => l.ExternalBook.Document.FileName == path2);
			if (link == null)
				link = ExternalLinks.FirstOrDefault(l => normalizedPath(l.ExternalBook.Document.FileName) == path2);
			return link;
		}

		/// <summary>
		/// Unescapes percent-encoding, prefixes "/" unless the text starts with a backslash or
		/// slash or contains a colon, then expands it with Path.GetFullPath. For example,
		/// "dir%20a/Book.xlsx" becomes "/dir a/Book.xlsx", which Windows roots on the current
		/// drive. If GetFullPath throws NotSupportedException, the unexpanded string is returned.
		/// </summary>
		private static string normalizedPath(string s)
		{
			string result = System.Uri.UnescapeDataString(s);
			if (!result.StartsWith("\\") && !s.StartsWith("/") && !s.Contains(":"))
			{
				result = "/" + result;
			}
			try
			{
				result = System.IO.Path.GetFullPath(result);
			}
			catch (System.NotSupportedException)
			{
			}
			return result;
		}

		/// <summary>
		/// Passes all worksheets to Worksheet.Calculate in a single call; other sheet types are
		/// skipped.
		/// </summary>
		public void Calculate()
		{
			Worksheet.Calculate(Sheets.OfType<Worksheet>().ToList());
		}

		/// <summary>
		/// The workbook's own table styles take precedence over the built-in ones of the same name.
		/// </summary>
		internal TableStyle GetStyle(string name)
		{
			foreach (var style in StyleSheet.TableStyles)
			{
				if(style.Name == name)
					return style;
			   
			}
			return TableStyles.GetStyle(name);
		}

		/// <summary>
		/// Checks the active manager's IsEnabled, so during preview the preview manager's flag
		/// decides.
		/// </summary>
		internal void AddUndoAction<T>(T data, System.Action<T> action)
		{
			if (!UndoEnabled) return;
			UndoManager.Add(new GenericUndoUnit<T>(data, action));
		}

		public void IncrementRowColumnGeneration()
		{
			RowColumnGeneration = RowColumnGeneration.Increment();
		}

		internal DateTime DoubleToDateTime(Double dbl)
		{
			// Falls back to the 1900 origin when no workbook properties were read; the same rule
			// applies in DateTimeToDouble.
			var origin = Properties == null ? DateTimeOrigin.Excel1900 : Properties.DateTimeOrigin;
			return DateTimeConverter.DoubleToDateTime(dbl, origin);
		}

		internal Double DateTimeToDouble(DateTime dt)
		{
			var origin = Properties == null ? DateTimeOrigin.Excel1900 : Properties.DateTimeOrigin;
			return DateTimeConverter.DateTimeToDouble(dt, origin);
		}

		#region Implementation of IWorkbook and IFormatValueConverter

		DateTime Office.Spreadsheet.Extensibility.IWorkbook.DoubleToDateTime(double dt)
		{
			return this.DoubleToDateTime(dt);
		}
		
		double Office.Spreadsheet.Extensibility.IWorkbook.DateTimeToDouble(DateTime dt)
		{
			return this.DateTimeToDouble(dt);
		}

		T IFormatValueConverter.ChangeType<T>(object obj)
		{
			return this.ChangeType<T>(obj);
		}

		#endregion

		/// <summary>
		/// Converts an int to double first, then returns the value unchanged if it already has type
		/// T. DateTime targets accept strings (parsed to double, then converted), DateTime and
		/// Double. Double targets parse strings with the invariant culture or convert DateTime
		/// through the workbook's origin. For example, "45000.5" to DateTime becomes 45000.5, then
		/// a date. Other pairs throw NotImplementedException, and a null value throws on GetType.
		/// </summary>
		internal T ChangeType<T>(object value)
		{
			Type t = typeof(T);
			if (value is int) return ChangeType<T>((double)(int)value);
			if (value.GetType() == t) return (T)value;
			if (t == typeof(DateTime))
			{
				if (value is string) return ChangeType<T>(ChangeType<Double>(value));
				if (value is DateTime) return (T)value;
				if (value is Double) return (T)(object)DoubleToDateTime(((Double)value));
			}

			if (t == typeof(Double))
			{
				if (value is string) return (T)(object)Double.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture);
				if (value is DateTime) return (T)(object)DateTimeToDouble((DateTime)value);
			}
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// While a disabler is active, the cell is queued and computed when that disabler is
		/// disposed; otherwise a calculation chain starting at this cell runs immediately.
		/// </summary>
		internal void CalculateCell(Cell cell)
		{
			var disabler = _calculationDisabler;
			if (disabler != null)
			{
				disabler.Add(cell);
				return;
			}

			CalculationChain chain = new CalculationChain(cell);
			chain.Calculate();
		}

		/// <summary>
		/// Set by the CalculationDisabler constructor and cleared when it is disposed.
		/// </summary>
		private CalculationDisabler _calculationDisabler = null;

		internal IDisposable CreateCalculationDisabler()
		{
			return new CalculationDisabler(this);
		}

		/// <summary>
		/// Reads 2003 XML spreadsheet markup. Sheets is cleared, references are read in R1C1 form,
		/// and DocumentProperties, CustomDocumentProperties, OfficeDocumentSettings, ExcelWorkbook,
		/// Names and PivotCache elements are skipped. Style records and worksheets are read in
		/// document order, then the resolver settles deferred references before A1 naming is
		/// restored.
		/// </summary>
		void IOffice2003XmlSerializable.ReadXmlSpreadsheet(ReadContext context)
		{
			WorkbookResolver resolver = new WorkbookResolver(this, true);
			context.AddData<WorkbookResolver>(resolver);
			context.AddData<StyleLookup>(new StyleLookup());
			_namingConvention = CellNamingConventions.R1C1NamingConvention;
			Sheets.Clear();
			using (ReadContext workbookContext = context.Read("Workbook"))
			{
				workbookContext.EatForNow("DocumentProperties");
				workbookContext.EatForNow("CustomDocumentProperties");
				workbookContext.EatForNow("OfficeDocumentSettings");
				workbookContext.EatForNow("ExcelWorkbook");
				if (workbookContext.ReaderLocalName == "Styles")
				{
					using (ReadContext stylesContext = workbookContext.Read("Styles"))
					{
						while (stylesContext.ReaderLocalName == "Style")
						{
							StyleRecord record = new StyleRecord();
							IOffice2003XmlSerializable serializableRecord = record;
							serializableRecord.ReadXmlSpreadsheet(stylesContext);
							StyleSheet.StyleRecords.Add(record);
						}
					}
				}
				workbookContext.EatForNow("Names");
				while (workbookContext.ReaderLocalName == "Worksheet")
				{
					// The worksheet is added to Sheets before its content is read, with an empty
					// name that the read may replace.
					Worksheet worksheet = new Worksheet(this, "");
					Sheets.Add(worksheet);
					IOffice2003XmlSerializable serializableSheet = worksheet;
					serializableSheet.ReadXmlSpreadsheet(workbookContext);
				}
				while (workbookContext.ReaderLocalName == "PivotCache")
				{
					workbookContext.EatForNow("PivotCache");
				}
			}
			resolver.ResolveAll();
			_namingConvention = CellNamingConventions.A1NamingConvention;
		}

		/// <summary>
		/// Order matters: connections, shared strings, theme and styles are read before the
		/// workbook element, so sheets can look them up. Sheets, external links and defined names
		/// follow, and the resolver runs last.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			WorkbookResolver resolver = new WorkbookResolver(this, false);
			context.AddData<WorkbookResolver>(resolver);
			// An empty Uri-to-object table is shared through the context by the readers below.
			context.AddData<Dictionary<Uri, object>>(new Dictionary<Uri, object>());
			ReadConnections(context);
			// Shared strings are loaded before the sheets, so cell values stored as shared-string
			// indices can be looked up while sheets are read.
			foreach (PackageRelationship relationship in context.Part.GetRelationshipsByType(sharedStringRelationship))
			{
				PackagePart part = context.Part.Package.GetPart(PackUriHelper.ResolvePartUri(context.Part.Uri, relationship.TargetUri));
				SharedStrings = new SharedStrings();
				using (Stream stream = part.GetStream())
				using (XmlTextReader reader = new XmlTextReader(stream))
				{
					// A null XmlResolver stops the reader from resolving external resources
					// referenced by the part.
					reader.XmlResolver = null;
					ReadContext sharedStringsContext = new ReadContext(reader, part, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
					AddToReadContext(sharedStringsContext);
					SharedStrings = sharedStringsContext.ReadElement<SharedStrings>();
				}
			}
			// The theme context copies the main context's data, so theme elements see the same
			// registered objects; assigning Theme goes through the setter with its undo and
			// notifications.
			foreach (PackageRelationship relationship in context.Part.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme"))
			{
				PackagePart part = context.Part.Package.GetPart(PackUriHelper.ResolvePartUri(context.Part.Uri, relationship.TargetUri));
				Theme = new Theme();
				using (Stream stream = part.GetStream())
				using (XmlTextReader reader = new XmlTextReader(stream))
				{
					reader.XmlResolver = null;
					ReadContext themeContext = new ReadContext(reader, part, "http://schemas.openxmlformats.org/drawingml/2006/main");
					themeContext.CopyDataFrom(context);
					Theme = themeContext.ReadElement<Theme>();
				}
			}
			// The differential style resolver is registered before the styles are read, so style
			// reading can find it in the context.
			context.AddData<DifferentialStyleRecordResolver>(new DifferentialStyleRecordResolver(0));
			foreach (PackageRelationship relationship in context.Part.GetRelationshipsByType(stylesRelationship))
			{
				using (RelatedReadContext stylesContext = context.OpenRelatedContext(relationship, context.NamespaceUri))
				{
					// A fresh StyleSheet replaces the one from the constructor for each styles
					// relationship found.
					_styleSheet = new StyleSheet(this);
					PackagePart part = context.Part.Package.GetPart(PackUriHelper.ResolvePartUri(context.Part.Uri, relationship.TargetUri));
					_styleSheet.ReadStyleSheet(stylesContext, part);
				}
			}
			using (ReadContext workbookContext = context.Read(xmlName))
			{
				Name = workbookContext.GetOptionalString("name");
				FileVersion = workbookContext.ReadOptionalElement<FileVersion>("fileVersion");
				FileSharing = workbookContext.ReadOptionalElement<FileSharing>("fileSharing");
				Properties = workbookContext.ReadOptionalElement<WorkbookProperties>("workbookPr");
				Protection = workbookContext.ReadOptionalElement<WorkbookProtection>("workbookProtection");
				if (workbookContext.ReaderLocalName == "bookViews")
				{
					using (ReadContext viewsContext = workbookContext.Read("bookViews"))
					{
						// Each workbookView replaces View, so when several are present the last
						// one is kept.
						while (viewsContext.ReaderLocalName == "workbookView")
						{
							WorkbookView view = new WorkbookView(this);
							view.ReadXml(viewsContext);
							View = view;
						}
					}
				}
				// Records, for each sheet entry, whether it was accepted. ActiveTab goes through
				// GetValidIndex before it indexes Sheets, which holds only accepted sheets.
				InvalidSheetManager invalidSheetManager = new InvalidSheetManager();
				context.AddData<InvalidSheetManager>(invalidSheetManager);
				using (new WorkbookCalculationDisabler(this))
				{
					using (new VmlReadContext(context))
					{
						ReadSheets(context);
						// An invalid context ends the read here, skipping external references,
						// defined names and reference resolution.
						if (!context.IsValid)
							return;
						if (Sheets.Count > 0)
						{
							View.ActiveSheet = Sheets[invalidSheetManager.GetValidIndex(View.ActiveTab)];
						}
					}
				}
				workbookContext.WarnIf(new string[] { "functionGroups" });
				workbookContext.WarnIf(new string[] { "functionPrototypes" });
				ReadExternalReferences(context);
				if (workbookContext.ReaderLocalName == "definedNames")
				{
					using (ReadContext namesContext = workbookContext.Read("definedNames"))
					{
						while (namesContext.ReaderLocalName == "definedName")
						{
							DefinedNames.Add(namesContext.ReadElement<DefinedName>(() => new DefinedName(this)));
						}
					}
				}
				_calcPr = workbookContext.ReadOptionalElement<CalculationProperties>("calcPr");
				workbookContext.WarnIf(new string[] { "oleSize" });
				_customWorkbookViews = new List<CustomWorkbookView>(workbookContext.ReadElements<CustomWorkbookView>("customWorkbookViews", "customWorkbookView"));
				workbookContext.ReadOptionalListElement<PivotCache>("pivotCaches", "pivotCache");
				SmartTagProperties = workbookContext.ReadOptionalElement<SmartTagProperties>("smartTagPr");
				List<SmartTagType> smartTagTypes = workbookContext.ReadOptionalListElement<SmartTagType>("smartTagTypes", "smartTagType");
				foreach (SmartTagType smartTagType in smartTagTypes)
				{
					SmartTagTypes.Add(smartTagType);
				}
				WebPublishing = workbookContext.ReadOptionalElement<WebPublishing>("webPublishing");
				// Cleared before reading so a repeated read does not append to an earlier read's
				// entries.
				FileRecoveryProperties.Clear();
				foreach (FileRecoveryProperties recoveryProperties in workbookContext.ReadOptionalWhile<FileRecoveryProperties>("fileRecoveryPr"))
				{
					FileRecoveryProperties.Add(recoveryProperties);
				}
				WebPublishObjects.Clear();
				WebPublishObjects.AddRange(workbookContext.ReadElements<WebPublishObject>("webPublishObjects", "webPublishObject"));
				Extension = workbookContext.ReadOptionalElement<Office.Core.Serialization.ExtensionElement>("extLst");
				workbookContext.WarnIf(new string[] { "fsb" });
				// Calculation is forced to automatic while deferred references are resolved, then
				// the mode read from calcPr is restored.
				CalculationMode calculationMode = CalculationProperties.CalculationMode;
				CalculationProperties.CalculationMode = CalculationMode.Automatic;
				context.GetData<WorkbookResolver>().ResolveAll();
				CalculationProperties.CalculationMode = calculationMode;
			}
		}

		/// <summary>
		/// Entries that throw IgnoreElementException are recorded as invalid and skipped. Each
		/// remaining entry's related part is opened and its root element picks Worksheet,
		/// Chartsheet or Dialogsheet. Any other root throws NotImplementedException, and an invalid
		/// context stops the loop.
		/// </summary>
		private void ReadSheets(ReadContext context)
		{
			InvalidSheetManager invalidSheetManager = context.GetData<InvalidSheetManager>();
			_sheetInfos = new List<SheetInfo>();
			if (context.ReaderLocalName == "sheets")
			{
				using (ReadContext sheetsContext = context.Read("sheets"))
				{
					while (sheetsContext.ReaderLocalName == "sheet")
					{
						try
						{
							_sheetInfos.Add(sheetsContext.ReadElement<SheetInfo>());
							invalidSheetManager.Add(true);
						}
						catch (IgnoreElementException)
						{
							invalidSheetManager.Add(false);
						}
					}
				}
			}
			foreach (SheetInfo sheetInfo in _sheetInfos)
			{
				using (ReadContext sheetContext = context.OpenRelatedContext(context.Part.GetRelationship(sheetInfo.RelationshipId), "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
				{
					switch (sheetContext.ReaderLocalName)
					{
						case "worksheet":
							Sheets.Add(sheetContext.ReadElement<Worksheet>(() => new Worksheet(this, sheetInfo)));
							break;
						case "chartsheet":
							Sheets.Add(sheetContext.ReadElement<Chartsheet>(() => new Chartsheet(this, sheetInfo)));
							break;
						case "dialogsheet":
							Sheets.Add(sheetContext.ReadElement<Dialogsheet>(() => new Dialogsheet(this, sheetInfo)));
							break;
						default:
							throw new NotImplementedException();
					}
					if (!context.IsValid)
						return;
				}
			}
		}

		/// <summary>
		/// Each link part is opened by the relationship id in its externalReference entry.
		/// </summary>
		private void ReadExternalReferences(ReadContext context)
		{
			List<ExternalReference> references = context.ReadOptionalListElement<ExternalReference>("externalReferences", "externalReference");
			if (references != null)
			{
				foreach (ExternalReference reference in references)
				{
					using (ReadContext linkContext = context.OpenRelatedContext(reference.Id, "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
					{
						// Each ExternalLink is built with the current count, so the first gets 0,
						// the second 1, and so on, in file order.
						ExternalLinks.Add(linkContext.ReadElement<ExternalLink>(() => new ExternalLink(ExternalLinks.Count)));
					}
				}
			}
		}

		/// <summary>
		/// Existing connections are cleared first; every connections part related to the workbook
		/// part is read in turn.
		/// </summary>
		private void ReadConnections(ReadContext context)
		{
			Connections.Clear();
			foreach (PackageRelationship relationship in context.Part.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/connections"))
			{
				using (ReadContext partContext = context.OpenRelatedContext(relationship, "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
				{
					using (ReadContext connectionsContext = partContext.Read("connections"))
					{
						while (connectionsContext.ReaderLocalName == "connection")
						{
							Connections.Add(Data.DataConnection.ReadConnection(connectionsContext));
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets up the pivot cache manager, object table and differential style table in the
		/// context. Styles and theme are written, then each sheet part in Sheets order with sheet
		/// ids numbered from 1. Next comes the workbook element listing those parts, and finally
		/// the shared strings and connections parts.
		/// </summary>
		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			PivotCacheManager pivotCacheManager = new PivotCacheManager();
			context.SetData(typeof(PivotCacheManager), pivotCacheManager);
			_sheetInfos = new List<SheetInfo>();
			context.SetData(typeof(Dictionary<object, Uri>), new Dictionary<object, Uri>());
			context.SetData(typeof(WriteObjectTable<DifferentialStyleRecord>), new WriteObjectTable<DifferentialStyleRecord>());
			// Reset before the sheets are written; its part is created after them, and only when
			// Count is above zero.
			SharedStrings = new SharedStrings();
			Uri stylesUri = new Uri("styles.xml", UriKind.Relative);
			using (RelatedWriteContext stylesContext = context.CreateRelatedContext(SpreadsheetConstants.Spreadsheet, stylesUri, stylesRelationship, "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml"))
			{
				stylesContext.CopyDataFrom(context);
				stylesContext.WriteElement(_styleSheet);
			}
			if (Theme != null)
			{
				Uri themeUri = new Uri("theme/theme1.xml", UriKind.Relative);
				PackageRelationship themeRelationship = context.Part.CreateRelationship(themeUri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme");
				PackagePart themePart = context.Part.Package.CreatePart(PackUriHelper.ResolvePartUri(themeRelationship.SourceUri, themeRelationship.TargetUri), "application/vnd.openxmlformats-officedocument.theme+xml", CompressionOption.Maximum);
				using (Stream stream = themePart.GetStream())
				{
					using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
					{
						WriteContext themeContext = new WriteContext(DrawingConstants.DrawingNamespace, writer, themePart);
						themeContext.WriteElement(Theme);
					}
				}
			}
			int sheetId = 1;
			context.SetData(typeof(TableCounter), new TableCounter());
			foreach (Sheet sheet in Sheets)
			{
				// The "{0}" pattern lets GetAvailableUri choose a free part name, for example for
				// the second sheet of one kind.
				using (RelatedWriteContext sheetContext = context.CreateRelatedContext(null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main", context.GetAvailableUri(sheet.UriPrefix + "{0}.xml"), sheet.RelationshipType, sheet.ContentType))
				{
					sheetContext.WriteElement(sheet);
					// The SheetInfo is built after the sheet part exists, because it needs that
					// part's relationship id.
					SheetInfo sheetInfo = new SheetInfo();
					sheetInfo.Name = sheet.Name;
					sheetInfo.CopyFrom(sheet);
					sheetInfo.SheetId = sheetId++;
					sheetInfo.RelationshipId = sheetContext.Relationship.Id;
					_sheetInfos.Add(sheetInfo);
				}
			}
			using (WriteContext workbookContext = context.Write(xmlName))
			{
				workbookContext.DeclareNamespace("r", OfficeConstants.RelationshipNamespace.NamespaceUri);
				workbookContext.WriteOptionalElement(FileVersion);
				workbookContext.WriteOptionalElement(FileSharing);
				workbookContext.WriteOptionalElement(_workbookPr);
				workbookContext.WriteOptionalElement(Protection);
				if (View != null)
				{
					using (WriteContext viewsContext = workbookContext.Write("bookViews"))
					{
						viewsContext.WriteElement(View);
					}
				}
				using (WriteContext sheetsContext = workbookContext.Write("sheets"))
				{
					foreach (SheetInfo info in _sheetInfos)
					{
						sheetsContext.WriteElement(info);
					}
				}
				WriteExternalReferences(workbookContext);
				workbookContext.WriteOptionalElementList<DefinedName>(DefinedNames, "definedNames");
				workbookContext.WriteOptionalElement(_calcPr);
				workbookContext.WarnIf(new string[] { "oleSize" });
				workbookContext.WriteOptionalElementList<CustomWorkbookView>(CustomWorkbookViews, "customWorkbookViews");
				// One pivotCache entry is written per worksheet whose view has a PivotTable. The
				// manager was placed in the context before the sheets were written, and here maps
				// each table's cache definition to its URI.
				List<PivotTableDefinition> pivotTables = new List<PivotTableDefinition>(Sheets.OfType<Worksheet>().Select(sh => sh.View.PivotTable).Where(o => o != null));
				if (pivotTables.Count > 0)
				{
					PivotCacheManager cacheManager = context.GetData<PivotCacheManager>();
					using (WriteContext cachesContext = workbookContext.Write("pivotCaches"))
					{
						foreach (PivotTableDefinition pivotTable in pivotTables)
						{
							PivotCache pivotCache = new PivotCache();
							pivotCache.CacheId = pivotTable.CacheId;
							Uri cacheUri = cacheManager[pivotTable.PivotCacheDefinition];
							PackageRelationship cacheRelationship = context.Part.CreateRelationship(cacheUri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition");
							pivotCache.Id = cacheRelationship.Id;
							cachesContext.WriteElement(pivotCache);
						}
					}
				}
				workbookContext.WriteOptionalElement(SmartTagProperties);
				// smartTagTypes is written only when at least one type exists.
				if (SmartTagTypes.Count > 0)
				{
					workbookContext.WriteOptionalElementList<SmartTagType>(SmartTagTypes, "smartTagTypes");
				}
				workbookContext.WriteOptionalElement(_webPublishing);
				foreach (FileRecoveryProperties recoveryProperties in FileRecoveryProperties)
				{
					workbookContext.WriteElement(recoveryProperties);
				}
				if (WebPublishObjects.Count > 0)
				{
					using (WriteContext publishContext = workbookContext.Write("webPublishObjects"))
					{
						foreach (WebPublishObject publishObject in WebPublishObjects)
						{
							publishContext.WriteElement(publishObject);
						}
					}
				}
				workbookContext.WriteOptionalElement(Extension);
			}
			if (SharedStrings.Count > 0)
			{
				Uri sharedStringsUri = new Uri("sharedStrings.xml", UriKind.Relative);
				PackageRelationship sharedStringsRelationship = context.Part.CreateRelationship(sharedStringsUri, TargetMode.Internal, sharedStringRelationship);
				PackagePart sharedStringsPart = context.Part.Package.CreatePart(PackUriHelper.ResolvePartUri(sharedStringsRelationship.SourceUri, sharedStringsRelationship.TargetUri), "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml", CompressionOption.Maximum);
				using (Stream stream = sharedStringsPart.GetStream())
				{
					using (XmlWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
					{
						WriteContext sharedStringsContext = new WriteContext(SpreadsheetConstants.Spreadsheet, writer, sharedStringsPart);
						sharedStringsContext.WriteElement(SharedStrings);
					}
				}
			}
			WriteConnections(context);
		}

		/// <summary>
		/// Writes nothing when there are no links. For each link, the link part is written first,
		/// and its relationship id then goes into the externalReference entry.
		/// </summary>
		private void WriteExternalReferences(WriteContext context)
		{
			if (ExternalLinks.Count == 0) return;
			using (WriteContext referencesContext = context.Write("externalReferences"))
			{
				foreach (ExternalLink link in ExternalLinks)
				{
					using (RelatedWriteContext linkContext = referencesContext.CreateRelatedContext(null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main", referencesContext.GetAvailableUri("externalLinks/externalLink{0}.xml"), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink", "application/vnd.openxmlformats-officedocument.spreadsheetml.externalLink+xml"))
					{
						linkContext.WriteElement(link);
						ExternalReference reference = new ExternalReference { Id = linkContext.Relationship.Id };
						referencesContext.WriteElement(reference);
					}
				}
			}
		}

		/// <summary>
		/// Lazily yields every StandardConditionalFormattingRule from each worksheet's conditional
		/// formatting, in sheet order; other rule types and sheet types are skipped.
		/// </summary>
		internal IEnumerable<StandardConditionalFormattingRule> StandardRules
		{
			get
			{
				foreach (Sheet sheet in Sheets)
				{
					Worksheet worksheet = sheet as Worksheet;
					if (worksheet != null)
					{
						foreach (ConditionalFormatting formatting in worksheet.ConditionalFormatting)
						{
							foreach (ConditionalFormattingRule rule in formatting.Rules)
							{
								StandardConditionalFormattingRule standardRule = rule as StandardConditionalFormattingRule;
								if (standardRule != null)
								{
									yield return standardRule;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes nothing when there are no connections; otherwise all connections go into a single
		/// connections.xml part related to the workbook part.
		/// </summary>
		private void WriteConnections(WriteContext context)
		{
			if (Connections.Count == 0) return;
			using (RelatedWriteContext partContext = context.CreateRelatedContext(null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main", new Uri("./connections.xml", UriKind.Relative), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/connections", "application/vnd.openxmlformats-officedocument.spreadsheetml.connections+xml"))
			{
				using (WriteContext connectionsContext = partContext.Write("connections"))
				{
					foreach (Data.DataConnection connection in Connections)
					{
						connectionsContext.WriteElement(connection);
					}
				}
			}
		}

		/// <summary>
		/// Registers itself on the workbook when constructed, so CalculateCell queues cells here
		/// instead of computing them. Dispose computes all queued cells in one chain, then
		/// unregisters.
		/// </summary>
		internal class CalculationDisabler : IDisposable
		{
			private readonly Workbook workbook;
			private readonly HashListNoDuplicate<Cell> modifiedCells = new HashListNoDuplicate<Cell>();

			public CalculationDisabler(Workbook workbook)
			{
				this.workbook = workbook;
				workbook._calculationDisabler = this;
			}

			public void Add(Cell cell)
			{
				// A cell modified several times is queued once.
				if (modifiedCells.Contains(cell)) return;
				modifiedCells.Add(cell);
			}

			#region Implementation of IDisposable

			void IDisposable.Dispose()
			{
				// All queued cells are calculated before the workbook pointer is cleared, so cells
				// touched during this calculation are queued rather than computed one by one.
				CalculationChain chain = new CalculationChain(GetNodes());
				chain.Calculate();
				workbook._calculationDisabler = null;
			}

			private IEnumerable<IDependencyNode> GetNodes()
			{
				foreach (var node in modifiedCells)
				{
					yield return node;
				}
			}

			#endregion
		}

		/// <summary>
		/// Disables an undo manager for the lifetime of a using block and restores the prior flag
		/// on Dispose. If the manager was already disabled, it stays disabled afterwards.
		/// </summary>
		internal class UndoManagerDisabler : IDisposable
		{
			private readonly UndoManager _manager;
			private readonly bool _oldIsEnabled;

			public UndoManagerDisabler(UndoManager manager)
			{
				_manager = manager;
				_oldIsEnabled = manager.IsEnabled;
				manager.IsEnabled = false;
			}

			#region Implementation of IDisposable

			public void Dispose()
			{
				_manager.IsEnabled = _oldIsEnabled;
			}

			#endregion
		}
	}
}
