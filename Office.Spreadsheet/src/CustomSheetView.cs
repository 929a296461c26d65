/*
 * Holds the settings of one custom sheet view and converts them to and from a customSheetView XML
 * element through the IOfficeXmlSerializable interface. ReadXml and WriteXml are explicit
 * interface members, so they run only through that interface. Each pairs its attributes and child
 * elements with the other by name, default and order. The numeric settings and the flags that are
 * shown by default start at the same defaults that reading and writing use. The optional parts are
 * object references, such as the pane, selection, print settings, filter and extension. The row
 * and column breaks are two lists owned by the instance. ReadXml reassigns every field, so a
 * reused instance takes its whole state from the element just read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
    /// Represents a container class that contains custom sheet view data.
    /// </summary>
    public class CustomSheetView : IOfficeXmlSerializable
    {
		/// <summary>
		/// Reads the attributes first and then the child elements. All reads go through the child
		/// context c, which is opened for customSheetView and disposed at the end of the using
		/// block.
		/// </summary>
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
            // Each read default matches the default passed to the matching Set call in WriteXml.
            using (ReadContext c = context.Read("customSheetView"))
            {
                // guid is read with GetString, the one attribute without a fallback default. This
                // matches WriteXml, which writes it with SetString rather than an optional setter.
                this.Guid = c.GetString("guid");
                // An absent scale attribute yields 100. A view saved with Scale 75 writes scale=75
                // and reads back 75, while one saved with 100 leaves the attribute out and still
                // reads back 100.
                this.Scale = c.GetOptionalInteger("scale", 100);
                this.ColorId = c.GetOptionalInteger("colorId", 64);
                this.ShowPageBreaks = c.GetOptionalBoolean("showPageBreaks", false);
                this.ShowFormulas = c.GetOptionalBoolean("showFormulas", false);
                this.GridLinesVisible = c.GetOptionalBoolean("showGridLines", true);
                this.ShowRowCol = c.GetOptionalBoolean("showRowCol", true);
                this.OutlineSymbols = c.GetOptionalBoolean("outlineSymbols", true);
                this.ZeroValues = c.GetOptionalBoolean("zeroValues", true);
                this.FitToPage = c.GetOptionalBoolean("fitToPage", false);
                this.PrintArea = c.GetOptionalBoolean("printArea", false);
                this.Filter = c.GetOptionalBoolean("filter", false);
                this.ShowAutoFilter = c.GetOptionalBoolean("showAutoFilter", false);
                this.HiddenRows = c.GetOptionalBoolean("hiddenRows", false);
                this.HiddenColumns = c.GetOptionalBoolean("hiddenColumns", false);
                // State and View are parsed as enums and fall back to Visible and Normal when the
                // attribute is missing.
                this.State = c.GetOptionalEnum<SheetState>("state", SheetState.Visible);
                this.FilterUnique = c.GetOptionalBoolean("filterUnique", false);
                this.View = c.GetOptionalEnum<SheetViewType>("view", SheetViewType.Normal);
                this.ShowRuler = c.GetOptionalBoolean("showRuler", true);
                // topLeftCell is read without a default argument, and WriteXml writes it the same
                // way.
                this.TopLeftCell = c.GetOptionalString("topLeftCell");
                // Pane and selection are assigned from ReadOptionalElement whether or not their
                // elements are present, so values from an earlier read are not kept. The selection
                // field is the same one the internal Selection property returns.
                this.Pane = c.ReadOptionalElement<Pane>("pane");
                this.selection = c.ReadOptionalElement<InternalSelection>("selection");
                // Both break lists are cleared before refilling, so reading into a reused instance
                // replaces earlier breaks rather than appending to them.
                this.RowBreaks.Clear();
                // A null result means the rowBreaks element was absent; the list then stays empty.
                IList<Break> breaks = c.ReadOptionalListElement<Break>("rowBreaks", "brk");
                if (breaks != null)
                {
                    this.RowBreaks.AddRange(breaks);
                }
                this.ColumnBreaks.Clear();
                // The same local is reused for the column breaks, whose colBreaks container holds
                // brk items just as rowBreaks does.
                breaks = c.ReadOptionalListElement<Break>("colBreaks", "brk");
                if (breaks != null)
                {
                    this.ColumnBreaks.AddRange(breaks);
                }
                // Child elements are read in the same fixed order as WriteXml emits them, so the
                // two methods must be changed together.
                this.pageMargins = c.ReadOptionalElement<PageMargins>("pageMargins");
                this.printOptions = c.ReadOptionalElement<PrintOptions>("printOptions");
                this.PageSetup = c.ReadOptionalElement<PageSetup>("pageSetup");
                this.HeaderFooter = c.ReadOptionalElement<HeaderFooter>("headerFooter");
                this.AutoFilter = c.ReadOptionalElement<AutoFilter>("autoFilter");
                this.Extension = c.ReadOptionalElement<ExtensionElement>("extLst");
            }
		}

		/// <summary>
		/// Writes, inside a customSheetView element opened on a child context, the same attributes
		/// and children that ReadXml reads.
		/// </summary>
		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
            // The attributes other than guid are left out when equal to their defaults.
            using (WriteContext c = context.Write("customSheetView"))
            {
                // Pane and selection come first, then row and column breaks, then the print
                // settings, the filter and the extension list; this order matches ReadXml.
                c.SetString("guid", this.Guid);
                // With 100 and 64 as the defaults, an instance whose Scale and ColorId were never
                // changed writes neither attribute.
                c.SetOptionalInteger("scale", this.Scale, 100);
                c.SetOptionalInteger("colorId", this.ColorId, 64);
                c.SetOptionalBoolean("showPageBreaks", this.ShowPageBreaks, false);
                c.SetOptionalBoolean("showFormulas", this.ShowFormulas, false);
                c.SetOptionalBoolean("showGridLines", this.GridLinesVisible, true);
                c.SetOptionalBoolean("showRowCol", this.ShowRowCol, true);
                c.SetOptionalBoolean("outlineSymbols", this.OutlineSymbols, true);
                c.SetOptionalBoolean("zeroValues", this.ZeroValues, true);
                c.SetOptionalBoolean("fitToPage", this.FitToPage, false);
                c.SetOptionalBoolean("printArea", this.PrintArea, false);
                c.SetOptionalBoolean("filter", this.Filter, false);
                c.SetOptionalBoolean("showAutoFilter", this.ShowAutoFilter, false);
                c.SetOptionalBoolean("hiddenRows", this.HiddenRows, false);
                c.SetOptionalBoolean("hiddenColumns", this.HiddenColumns, false);
                c.SetOptionalEnum("state", this.State, SheetState.Visible);
                c.SetOptionalBoolean("filterUnique", this.FilterUnique, false);
                c.SetOptionalEnum("view", this.View, SheetViewType.Normal);
                c.SetOptionalBoolean("showRuler", this.ShowRuler, true);
                c.SetOptionalString("topLeftCell", this.TopLeftCell);
                // Pane and selection are passed to WriteOptionalElement from their current values,
                // whether or not they were ever set.
                c.WriteOptionalElement(this.Pane);
                c.WriteOptionalElement(this.selection);
                // The rowBreaks and colBreaks elements are produced by PageBreaks.WriteBreaks,
                // which takes the element name.
                PageBreaks.WriteBreaks(this.RowBreaks, c, "rowBreaks");
                // Breaks are written from the owned lists, so the changes callers make through
                // RowBreaks and ColumnBreaks are what gets saved.
                PageBreaks.WriteBreaks(this.ColumnBreaks, c, "colBreaks");
                // ReadXml fills pageMargins and printOptions through their fields. Here the print
                // settings are written through the public properties, which return those same
                // fields.
                c.WriteOptionalElement(this.PageMargins);
                c.WriteOptionalElement(this.PrintOptions);
                c.WriteOptionalElement(this.PageSetup);
                c.WriteOptionalElement(this.HeaderFooter);
                c.WriteOptionalElement(this.AutoFilter);
                c.WriteOptionalElement(this.Extension);
            }
		}
		
		/// <summary>
		/// Holds the extLst child, which each method handles last.
		/// </summary>
		ExtensionElement _extension;

        public ExtensionElement Extension
        {
            get { return this._extension; }
            set { this._extension = value; }
        }
		
		/// <summary>
		/// Identifies the custom view. ReadXml reads it as a required attribute, and WriteXml
		/// passes it to SetString on every write.
		/// </summary>
		string guid;

        public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        /// <summary>
        /// Starts at the same 100 that ReadXml falls back to and WriteXml leaves out.
        /// </summary>
        int scale = 100;

        public int Scale
        {
            get { return this.scale; }
            set { this.scale = value; }
        }

        /// <summary>
        /// Starts at 64, the default for the colorId attribute in both directions.
        /// </summary>
        int colorId = 64;

        public int ColorId
        {
            get { return this.colorId; }
            set { this.colorId = value; }
        }

        bool showPageBreaks;

        public bool ShowPageBreaks
        {
            get { return this.showPageBreaks; }
            set { this.showPageBreaks = value; }
        }

        bool showFormulas;

        public bool ShowFormulas
        {
            get { return this.showFormulas; }
            set { this.showFormulas = value; }
        }

        /// <summary>
        /// Grid lines, row and column headers, outline symbols, zero values and the ruler default
        /// to shown; the other flags default to false.
        /// </summary>
        bool showGridLines = true;

        /// <summary>
        /// Maps to the showGridLines attribute, although the property name differs from it.
        /// </summary>
        public bool GridLinesVisible
        {
            get { return this.showGridLines; }
            set { this.showGridLines = value; }
        }

        bool showRowCol = true;

        public bool ShowRowCol
        {
            get { return this.showRowCol; }
            set { this.showRowCol = value; }
        }

        bool outlineSymbols = true;

        public bool OutlineSymbols
        {
            get { return this.outlineSymbols; }
            set { this.outlineSymbols = value; }
        }

        bool zeroValues = true;

        public bool ZeroValues
        {
            get { return this.zeroValues; }
            set { this.zeroValues = value; }
        }

        bool fitToPage;

        public bool FitToPage
        {
            get { return this.fitToPage; }
            set { this.fitToPage = value; }
        }

        bool printArea;

        public bool PrintArea
        {
            get { return this.printArea; }
            set { this.printArea = value; }
        }

        bool filter;

        public bool Filter
        {
            get { return this.filter; }
            set { this.filter = value; }
        }

        bool showAutoFilter;

        public bool ShowAutoFilter
        {
            get { return this.showAutoFilter; }
            set { this.showAutoFilter = value; }
        }

        bool hiddenRows;

        public bool HiddenRows
        {
            get { return this.hiddenRows; }
            set { this.hiddenRows = value; }
        }

        bool hiddenColumns;

        public bool HiddenColumns
        {
            get { return this.hiddenColumns; }
            set { this.hiddenColumns = value; }
        }

        /// <summary>
        /// Has no initializer, so a new instance starts at the enum's zero value. ReadXml assigns
        /// Visible when the attribute is absent.
        /// </summary>
        SheetState state;

        public SheetState State
        {
            get { return this.state; }
            set { this.state = value; }
        }

        bool filterUnique;

        public bool FilterUnique
        {
            get { return this.filterUnique; }
            set { this.filterUnique = value; }
        }

		/// <summary>
		/// Its type is internal, and it is exposed only through the internal Selection property.
		/// ReadXml and WriteXml use the field directly.
		/// </summary>
		InternalSelection selection;

        internal InternalSelection Selection
        {
            get { return this.selection; }
            set { this.selection = value; }
        }

        /// <summary>
        /// Has no initializer. ReadXml assigns Normal when the view attribute is absent, and
        /// WriteXml leaves the attribute out for Normal.
        /// </summary>
        SheetViewType view;

        public SheetViewType View
        {
            get { return this.view; }
            set { this.view = value; }
        }

        bool showRuler = true;

        public bool ShowRuler
        {
            get { return this.showRuler; }
            set { this.showRuler = value; }
        }

        /// <summary>
        /// Holds the topLeftCell attribute as a string and starts as null.
        /// </summary>
        string topLeftCell;

        public string TopLeftCell
        {
            get { return this.topLeftCell; }
            set { this.topLeftCell = value; }
        }

		#region Pane
		
		/// <summary>
		/// Internal, like Selection, so only code in this assembly can set the pane that is written
		/// right before the selection.
		/// </summary>
		Pane pane;

        internal Pane Pane
        {
            get { return this.pane; }
            set { this.pane = value; }
        }
		
		#endregion

		/// <summary>
		/// The break lists are read-only references: callers change their contents, and ReadXml
		/// clears and refills the same instances.
		/// </summary>
		readonly List<Break> rowBreaks = new List<Break>();

        /// <summary>
        /// Exposes the owned list without a setter, so callers add or remove breaks in place.
        /// </summary>
        public List<Break> RowBreaks
        {
            get { return this.rowBreaks; }
        }

		/// <summary>
		/// Column counterpart of rowBreaks, stored in XML under the colBreaks element.
		/// </summary>
		readonly List<Break> colBreaks = new List<Break>();

        public List<Break> ColumnBreaks
        {
            get { return this.colBreaks; }
        }
        
		#region Print Setup
		
		/// <summary>
		/// The four print settings in this region follow the breaks and come before the autoFilter
		/// element in both methods.
		/// </summary>
		PageMargins pageMargins;

        public PageMargins PageMargins
        {
            get { return this.pageMargins; }
            set { this.pageMargins = value; }
        }

        PrintOptions printOptions;

        public PrintOptions PrintOptions
        {
            get { return this.printOptions; }
            set { this.printOptions = value; }
        }

        PageSetup pageSetup;

        public PageSetup PageSetup
        {
            get { return this.pageSetup; }
            set { this.pageSetup = value; }
        }

        HeaderFooter headerFooter;

        public HeaderFooter HeaderFooter
        {
            get { return this.headerFooter; }
            set { this.headerFooter = value; }
        }
		
		#endregion

		/// <summary>
		/// Holds the autoFilter child, which sits after headerFooter and before extLst in both
		/// ReadXml and WriteXml.
		/// </summary>
		AutoFilter autoFilter;

        public AutoFilter AutoFilter
        {
            get { return this.autoFilter; }
            set { this.autoFilter = value; }
        }
    }
}
