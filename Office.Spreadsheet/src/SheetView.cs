/*
 * Holds the display settings of one sheet's window and reads and writes them as the "sheetView"
 * XML element. Most property setters raise PropertyChanged; TabSelected and WorkbookViewId don't,
 * and GridLinesVisible and RowColumnHeadersVisible stay silent when the value is unchanged. The
 * three secondary zoom values store 0 to mean "not set", and their getters then fall back to the
 * normal zoom. ReadXml sorts the selection elements into four per-pane slots, while WriteXml
 * builds a single selection from the active cell and Selection. Derived classes can write extra
 * attributes through WriteTopLeft, which runs after the attributes and before the pane.
 */
namespace Office.Spreadsheet
{
    using Office.Core.Serialization;
    using Office.Spreadsheet.PivotTable;
    using System;
    using System.ComponentModel;
    using System.Windows;


    public class SheetView : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared name passed to NotifyPropertyChanged by GridLinesVisible, so listeners can
        /// compare the event's property name against this constant instead of a literal.
        /// </summary>
        internal const string GridLinesVisiblePropertyName = "GridLinesVisible";

        /// <summary>
        /// Stores the owning sheet in _sheet without checking it for null.
        /// </summary>
        public SheetView(Sheet sheet)
        {
            this._sheet = sheet;
        }

        #region Properties

        /// <summary>
        /// Gets or sets whether to show zero-valued cells
        /// </summary>
        public bool ZerosVisible
        {
            get { return _showZeros; }
            // Like most setters here, this raises PropertyChanged even when the new value equals
            // the old one.
            set
            {
                _showZeros = value;
                this.NotifyPropertyChanged("ZerosVisible");
            }
        }

        /// <summary>
        /// Gets or sets whether window is protected.
        /// </summary>
        public bool WindowProtection
        {
            get { return _windowProtection; }
            set
            {
                this._windowProtection = value;
                this.NotifyPropertyChanged("WindowProtection");
            }
        }

        /// <summary>
        /// Gets or sets whether to show the cell formulas.
        /// </summary>
        public bool FormulasVisible
        {
            get { return _showFormulas; }
            set 
            { 
                this._showFormulas = value;
                this.NotifyPropertyChanged("FormulasVisible");
            }
        }

        /// <summary>
        /// Gets or sets whether sheet is selected.
        /// </summary>
        public bool TabSelected
        {
            get { return _tabSelected; }
            // Unlike the other flags, changing this raises no PropertyChanged event.
            set { _tabSelected = value; }
        }

        /// <summary>
        /// Gets or sets whether the first column of the spreadsheet is the right-most column of the view.
        /// </summary>
        public bool RightToLeft
        {
            get { return _rightToLeft; }
            set 
            { 
                _rightToLeft = value;
                this.NotifyPropertyChanged("RightToLeft");
            }
        }

        /// <summary>
        /// Gets or sets whether to show the ruler.
        /// </summary>
        public bool RulerVisible
        {
            get { return _showRuler; }
            set
            {
                this._showRuler = value;
                this.NotifyPropertyChanged("RulerVisible");
            }
        }

        /// <summary>
        /// Gets or sets whether to show the gridlines.
        /// </summary>
        public bool GridLinesVisible
        {
            get { return _showGridLines; }
            // The equality guard suppresses the event for repeated values, so ReadXml setting the
            // default true on a fresh view (field already true) notifies nobody.
            set
            {
                if (_showGridLines == value)
                    return;

                this._showGridLines = value;
                this.NotifyPropertyChanged(GridLinesVisiblePropertyName);
            }
        }

        /// <summary>
        /// Gets or sets zoom percent of the sheet view for a page layout view. 
        /// </summary>
        public int ZoomScalePageLayoutView
        {
            // A stored 0 means "unset": with _zoomScalePageLayoutView 0 and ZoomScale 85 this
            // returns 85. Setting 0 restores that fallback.
            get
            {
                if (this._zoomScalePageLayoutView == 0)
                    return this.ZoomScale;

                return _zoomScalePageLayoutView;
            }
            set 
            { 
                this._zoomScalePageLayoutView = value;
                this.NotifyPropertyChanged("ZoomScalePageLayoutView");
            }
        }

        /// <summary>
        /// Gets or sets zoom percent of the sheet view for a normal view.
        /// </summary>
        public int ZoomScale
        {
            get { return _zoomScale; }
            set
            {
                this._zoomScale = value;
                this.NotifyPropertyChanged("ZoomScale");
            }
        }

        /// <summary>
        /// Gets or sets zoom percent of the sheet view for a normal view.
        /// </summary>
        public int ZoomScaleNormal
        {
            // Same fallback as ZoomScalePageLayoutView: stored 0 yields ZoomScale, any other value
            // is returned as stored.
            get
            {
                if (this._zoomScaleNormal == 0)
                    return this.ZoomScale;

                return this._zoomScaleNormal;
            }
            set 
            {
                this._zoomScaleNormal = value;
                this.NotifyPropertyChanged("ZoomScaleNormal");
            }
        }

        /// <summary>
        /// Gets or sets whether to show the whitespace between pages?
        /// </summary>
        public bool WhiteSpaceVisible
        {
            get { return _showWhiteSpace; }
            set
            {
                this._showWhiteSpace = value;
                this.NotifyPropertyChanged("WhiteSpaceVisible");
            }
        }

        /// <summary>
        /// Gets or sets zoom percent of the sheet view for a page break preview view.
        /// </summary>
        public int ZoomScaleSheetLayoutView
        {
            get
            {
                // Falls back to the field _zoomScale directly, which gives the same value as the
                // ZoomScale property.
                if (this._zoomScaleSheetLayoutView == 0)
                    return this._zoomScale;

                return this._zoomScaleSheetLayoutView;
            }
            set 
            { 
                this._zoomScaleSheetLayoutView = value;
                this.NotifyPropertyChanged("ZoomScaleSheetLayoutView");
            }
        }

        /// <summary>
        /// Set only from ReadXml or internal code; no change event. WriteXml always writes it, even
        /// when 0.
        /// </summary>
        internal int WorkbookViewId
        {
            get { return _workbookViewId; }
            set { _workbookViewId = value; }
        }

        /// <summary>
        /// Gets or sets the view type of this sheet.
        /// </summary>
        public SheetViewType ViewType
        {
            get { return this._viewType; }
            set 
            { 
                _viewType = value;
                this.NotifyPropertyChanged("ViewType");
            }
        }

        /// <summary>
        /// Gets or sets whether to show the visible headers on rows and columns section.
        /// </summary>
        public bool RowColumnHeadersVisible
        {
            get { return _showRowColumnHeaders; }
            set
            {
                if (_showRowColumnHeaders == value)
                    return;

                this._showRowColumnHeaders = value;
                this.NotifyPropertyChanged("RowColumnHeadersVisible");
            }
        }

        /// <summary>
        /// The four pane selections are read-only and are filled only by ReadXml, one per PaneType
        /// value.
        /// </summary>
        internal InternalSelection TopLeftSelection
        {
            get { return _topLeftSelection; }
        }

        internal InternalSelection TopRightSelection
        {
            get { return _topRightSelection; }
        }

        internal InternalSelection BottomLeftSelection
        {
            get { return _bottomLeftSelection; }
        }

        internal InternalSelection BottomRightSelection
        {
            get { return _bottomRightSelection; }
        }

        /// <summary>
        /// Gets or sets whether to use the default grid color.
        /// </summary>
        public bool DefaultGridColor
        {
            get { return _defaultGridColor; }
            set
            {
                this._defaultGridColor = value;
                this.NotifyPropertyChanged("DefaultGridColor");
            }
        }

        /// <summary>
        /// Gets or sets whether to show outline symbols.
        /// </summary>
        public bool OutlineSymbolsVisible
        {
            get { return _showOutlineSymbols; }
            set
            {
                this._showOutlineSymbols = value;
                this.NotifyPropertyChanged("OutlineSymbolsVisible");
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets additional information about the sheet view.
        /// </summary>
        public ExtensionElement Extension { get; set; }

        /// <summary>
        /// The pane element read by ReadXml; null when the XML has none, and WriteXml then writes
        /// no pane.
        /// </summary>
        public Pane Pane
        {
            get { return _pane; }
            set
            {
                _pane = value;
                this.NotifyPropertyChanged("Pane");
            }
        }
        /// <summary>
        /// Raw "topLeftCell" string as read; it may be null when the attribute is absent.
        /// </summary>
        internal String _topLeftCache;
        internal Range _selection;
        /// <summary>
        /// Range used by WriteXml for the selection element's sqref label and, when no active cell
        /// is set, for its active cell.
        /// </summary>
        internal Range Selection
        {
            get { return _selection; }
            set { _selection = value; }
        }

        /// <summary>
        /// Null unless ReadXml found a pivotSelection element; otherwise the definition that
        /// selection points to.
        /// </summary>
        internal Office.Spreadsheet.PivotTable.PivotTableDefinition PivotTable
        {
            get
            {
                if (_pivotSelection != null)
                {
                    return _pivotSelection.Definition;
                }
                return null;
            }
        }

        /// <summary>
        /// Nullable so "no active cell" differs from any real address; WriteXml checks HasValue.
        /// </summary>
        private CellAddress? activeCell;
        internal CellAddress? ActiveCellPosition
        {
            get
            {
                return activeCell;
            }
            set { activeCell = value;}
        }

        #region IOfficeXmlSerializable Members

        /// <summary>
        /// Each attribute default here matches the default WriteXml uses, so omitted attributes
        /// round-trip. Setters used through properties may raise PropertyChanged during the read;
        /// fields assigned directly do not.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (var reader = context.Read("sheetView"))
            {
                this._windowProtection = reader.GetOptionalBoolean("windowProtection", false);
                this.FormulasVisible = reader.GetOptionalBoolean("showFormulas", false);
                this.GridLinesVisible = reader.GetOptionalBoolean("showGridLines", true);
                this.RowColumnHeadersVisible = reader.GetOptionalBoolean("showRowColHeaders", true);
                // Written only on the selected sheet by other writers; WriteXml always writes it.
                this.TabSelected = reader.GetOptionalBoolean("tabSelected", false);
                this.ZerosVisible = reader.GetOptionalBoolean("showZeros", true);
                this.RightToLeft = reader.GetOptionalBoolean("rightToLeft", false);
                this.RulerVisible = reader.GetOptionalBoolean("showRuler", true);
                this.OutlineSymbolsVisible = reader.GetOptionalBoolean("showOutlineSymbols", true);
                this.DefaultGridColor = reader.GetOptionalBoolean("defaultGridColor", true);
                this.WhiteSpaceVisible = reader.GetOptionalBoolean("showWhiteSpace", true);

                this.ViewType = reader.GetOptionalEnum<SheetViewType>("view", SheetViewType.Normal);
                this.ZoomScale = reader.GetOptionalInteger("zoomScale", 100);
                // Assigned through the property, but the setter stores the raw value, so a missing
                // attribute keeps 0 and the getter's fallback to ZoomScale.
                this.ZoomScaleNormal = reader.GetOptionalInteger("zoomScaleNormal", 0);
                // These two zoom values and workbookViewId go straight to their fields, so no
                // change events fire for them.
                this._zoomScaleSheetLayoutView = reader.GetOptionalInteger("zoomScaleSheetLayoutView", 0);
                this._zoomScalePageLayoutView = reader.GetOptionalInteger("zoomScalePageLayoutView", 0);
                this._workbookViewId = reader.GetOptionalInteger("workbookViewId", 0);
                
                // Kept only as text; no cell address is parsed from it here.
                this._topLeftCache = reader.GetOptionalString("topLeftCell");

                // Element order matters: pane is read before the selection elements, matching the
                // order WriteXml emits.
                this.Pane = reader.ReadOptionalElement<Pane>("pane");

                // Reads consecutive selection elements until none remain. Each goes to the slot of
                // its pane, so a second selection for the same pane replaces the first, and a pane
                // value outside the four cases throws.
                InternalSelection selection = reader.ReadOptionalElement<InternalSelection>("selection");
                while (selection != null)
                {
                    switch(selection.Pane)
                    {
                        case PaneType.TopLeft:
                            this._topLeftSelection = selection;
                            break;
                        case PaneType.TopRight:
                            this._topRightSelection = selection;
                            break;
                        case PaneType.BottomLeft:
                            this._bottomLeftSelection = selection;
                            break;
                        case PaneType.BottomRight:
                            this._bottomRightSelection = selection;
                            break;
                        default:
                            throw new NotSupportedException();
                    }

                    selection = reader.ReadOptionalElement<InternalSelection>("selection");
                }

                // When a bottom-right selection exists, the other three slots are filled with
                // empty selections so every quadrant of a split has one.
                if (this.BottomRightSelection != null)
                {
                    if (this.TopLeftSelection == null)
                        this._topLeftSelection = new InternalSelection();
                    
                    if (this.TopRightSelection == null)
                        this._topRightSelection = new InternalSelection();

                    if (this.BottomLeftSelection == null)
                        this._bottomLeftSelection = new InternalSelection();
                }
                // These two checks add an empty top-left selection in some cases. With no
                // selections at all, or only a bottom-left one, the first check adds it. With only
                // a top-right one, the second check adds it. With both top-right and bottom-left
                // but no top-left, neither check adds one.
                if (this.TopRightSelection == null && this.TopLeftSelection == null)
                    this._topLeftSelection = new InternalSelection();

                if (this.BottomLeftSelection == null && this.TopLeftSelection == null)
                    this._topLeftSelection = new InternalSelection();

                // Read after the selections because the element reader only looks at the next
                // element in sequence.
                this._pivotSelection = reader.ReadOptionalElement<PivotSelection>("pivotSelection");
                this.Extension = reader.ReadOptionalElement<ExtensionElement>("extLst");
            }
        }

        /// <summary>
        /// Attributes with defaults are omitted when they equal the default; tabSelected and
        /// workbookViewId are written unconditionally.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (var writer = context.Write("sheetView"))
            {
                writer.SetOptionalBoolean("windowProtection", this._windowProtection, false);
                writer.SetOptionalBoolean("showFormulas", this.FormulasVisible, false);
                writer.SetOptionalBoolean("showGridLines", this.GridLinesVisible, true);
                writer.SetOptionalBoolean("showRowColHeaders", this.RowColumnHeadersVisible, true);
                writer.SetBoolean("tabSelected", this.TabSelected);
                writer.SetOptionalBoolean("showZeros", this.ZerosVisible, true);
                writer.SetOptionalBoolean("rightToLeft", this.RightToLeft, false);
                writer.SetOptionalBoolean("showRuler", this.RulerVisible, true);
                writer.SetOptionalBoolean("showOutlineSymbols", this.OutlineSymbolsVisible, true);
                writer.SetOptionalBoolean("defaultGridColor", this.DefaultGridColor, true);
                writer.SetOptionalBoolean("showWhiteSpace", this.WhiteSpaceVisible, true);

                writer.SetOptionalEnum<SheetViewType>("view", this._viewType, SheetViewType.Normal);
                // ZoomScale goes through its property, but the next three write the raw fields, so
                // an unset value (0) is omitted rather than written as a copy of zoomScale.
                writer.SetOptionalInteger("zoomScale", this.ZoomScale, 100);
                writer.SetOptionalInteger("zoomScaleNormal", this._zoomScaleNormal, 0);
                writer.SetOptionalInteger("zoomScaleSheetLayoutView", this._zoomScaleSheetLayoutView, 0);
                writer.SetOptionalInteger("zoomScalePageLayoutView", this._zoomScalePageLayoutView, 0);
                writer.SetInteger("workbookViewId", this._workbookViewId);

                // The hook runs while the sheetView element is still open for attributes, before
                // any child element is written.
                WriteTopLeft(writer);
                writer.WriteOptionalElement(this.Pane);
                // The emitted selection comes only from activeCell and Selection; the per-pane
                // selections filled by ReadXml are not written here. With neither set, no
                // selection element appears.
                if (_selection != null || activeCell.HasValue)
                {
                    var _selectionElement = new InternalSelection();
                    // activeCell wins when set: with activeCell B2 and Selection A1:C3 the active
                    // cell label is B2. Without activeCell it becomes A1, the selection's
                    // top-left.
                    if (activeCell != null)
                    {
                        _selectionElement.ActiveCell = activeCell.Value.Label;
                    }
                    else if (Selection != null)
                    {
                        _selectionElement.ActiveCell = Selection.TopLeft.Label;
                    }
                    // The sqref-style label is added only when a range exists, so an active cell
                    // alone yields a selection with no range.
                    if (Selection != null)
                    {
                        _selectionElement.Selection = _selection.LabelForSelection;
                    }
                    writer.WriteOptionalElement(_selectionElement);
                }
                // The pivot selection and extension are written back unchanged from what ReadXml
                // stored, or omitted when null.
                writer.WriteOptionalElement(this._pivotSelection);
                writer.WriteOptionalElement(this.Extension);
            }            
        }
        #endregion

        /// <summary>
        /// Empty in this class; overrides receive the sheetView writer and may add attributes such
        /// as the top-left cell.
        /// </summary>
        internal virtual void WriteTopLeft(WriteContext c) { }

        #region Members

        /// <summary>
        /// Field defaults match the defaults ReadXml applies to missing attributes, so a new view
        /// and a read view with no attributes agree.
        /// </summary>
        internal Sheet _sheet;
        private bool _showZeros = true;
        private bool _windowProtection;
        private bool _showFormulas;
        private bool _tabSelected;
        private bool _rightToLeft;
        private bool _showRuler = true;
        private bool _showGridLines = true;
        /// <summary>
        /// 100 is the default normal zoom, also used by ReadXml and WriteXml.
        /// </summary>
        private int _zoomScale = 100;
        /// <summary>
        /// 0 marks these three zoom values as unset; see the getters' fallback to ZoomScale.
        /// </summary>
        private int _zoomScalePageLayoutView;
        private int _zoomScaleNormal;
        private bool _showWhiteSpace = true;
        private int _zoomScaleSheetLayoutView;
        private int _workbookViewId;
        private SheetViewType _viewType;
        private bool _showRowColumnHeaders = true;
        private InternalSelection _topLeftSelection;
        private InternalSelection _topRightSelection;
        private InternalSelection _bottomLeftSelection;
        private InternalSelection _bottomRightSelection;
        private bool _defaultGridColor = true;
        private bool _showOutlineSymbols = true;
        private Pane _pane;
        private PivotSelection _pivotSelection;
        #endregion
    }
}
