using System.ComponentModel;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Represents general properties for a worksheet.
    /// </summary>
    public class SheetProperties: IOfficeXmlSerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true to match the read and write default, so a new instance writes no attribute
        /// for it.
        /// </summary>
        private bool _enableFormatConditionsCalculation = true;
        private OutlineProperties _outlinePr = null;
        private PageSetupProperties _pageSetUpPr = null;
        /// <summary>
        /// Starts true to match the read and write default.
        /// </summary>
        private bool _published = true;
        private bool _filterMode;
        private string _codeName;
        private bool _transitionEntry;
        private bool _transitionEvaluation;
        private string _syncRef;
        private bool _syncVertical;
        private bool _syncHorizontal;
        private SpreadsheetColor _tabColor;

        /// <summary>
        /// Attributes are read before child elements, and the children are read in the fixed order
        /// tabColor, outlinePr, pageSetUpPr.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext ctx = context.Read("sheetPr"))
            {
                _syncHorizontal = ctx.GetOptionalBoolean("syncHorizontal", false);
                _syncVertical = ctx.GetOptionalBoolean("syncVertical", false);
                _syncRef = ctx.GetOptionalString("syncRef");
                // Each default here matches the default passed in WriteXml, so an omitted
                // attribute round-trips to the same value.
                TransitionEvaluation = ctx.GetOptionalBoolean("transitionEvaluation", false);
                _transitionEntry = ctx.GetOptionalBoolean("transitionEntry", false);
                Published = ctx.GetOptionalBoolean("published", true);
                _codeName = ctx.GetOptionalString("codeName");
                _filterMode = ctx.GetOptionalBoolean("filterMode", false);
                _enableFormatConditionsCalculation = ctx.GetOptionalBoolean("enableFormatConditionsCalculation", true);
                // Child elements can only be inspected after all attributes have been consumed.
                ctx.PassAttributes();
                // tabColor is recognized only as the first child. If it is absent, TabColor keeps
                // its previous value rather than being reset.
                if (ctx.ReaderLocalName == "tabColor")
                {
                    // Assigning through the property raises PropertyChanged("TabColor") during
                    // load.
                    TabColor = SpreadsheetColor.ReadColor("tabColor", ctx);
                }
                OutlineProperties = ctx.ReadOptionalElement<OutlineProperties>("outlinePr");
                PageSetupProperties = ctx.ReadOptionalElement<PageSetupProperties>("pageSetUpPr");
            }
        }

        /// <summary>
        /// Element order must mirror ReadXml. tabColor must come before outlinePr and pageSetUpPr,
        /// because the reader checks for it only at the first child position.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext ctx = context.Write("sheetPr"))
            {
                // The third argument is the default, and it must equal the one used in ReadXml
                // (false for all but published and enableFormatConditionsCalculation, which
                // default to true).
                ctx.SetOptionalBoolean("syncHorizontal", _syncHorizontal, false);
                ctx.SetOptionalBoolean("syncVertical", _syncVertical, false);
                ctx.SetOptionalString("syncRef", _syncRef);
                ctx.SetOptionalBoolean("transitionEvaluation", TransitionEvaluation, false);
                ctx.SetOptionalBoolean("transitionEntry", _transitionEntry, false);
                ctx.SetOptionalBoolean("published", Published, true);
                ctx.SetOptionalString("codeName", _codeName);
                ctx.SetOptionalBoolean("filterMode", _filterMode, false);
                ctx.SetOptionalBoolean("enableFormatConditionsCalculation", this._enableFormatConditionsCalculation, true);

                // A null tab color writes no element. Reading such XML leaves TabColor unchanged.
                if (TabColor != null)
                {
                    TabColor.WriteXmlAs("tabColor", ctx);
                }
                ctx.WriteOptionalElement((IOfficeXmlSerializable)OutlineProperties);
                ctx.WriteOptionalElement((IOfficeXmlSerializable)_pageSetUpPr);
            }
        }
        /// <summary>
        /// Gets or sets the outline properties for the worksheet.
        /// <para>If <code>null</code>, default outline properties will be applied.</para>
        /// </summary>
        public OutlineProperties OutlineProperties
        {
            get { return _outlinePr; }
            set { _outlinePr = value; }
        }

        /// <summary>
        /// Gets or sets the page setup properties for the worksheet.
        /// <para>If <code>null</code>, default page setup properties will be applied.</para>
        /// </summary>
        public PageSetupProperties PageSetupProperties
        {
            get { return _pageSetUpPr; }
            set { _pageSetUpPr = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the conditional formatting calculations shall be evaluated.
        /// <para>If value is set to False, then all formatting should be evaluated and performed.</para>
        /// Default value is true
        /// </summary>
        public bool EnableFormatConditionsCalculation
        {
            get { return _enableFormatConditionsCalculation; }
            set { _enableFormatConditionsCalculation = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the worksheet data has been filtered
        /// </summary>
        public bool FilterMode { get => _filterMode; set => _filterMode = value; }

        /// <summary>
        /// Gets or sets a string value that represents the  VBA project code name for this worksheet.
        /// </summary>
        public string CodeName { get => _codeName; set => _codeName = value; }

        /// <summary>
        /// Gets or sets a value indicating whether Excel will publish the spreadsheet to SharePoint if the option "Always publish to
        /// SharePoint" is set for this spreadsheet.
        /// Default value is <see langword="true"/>
        /// </summary>
        public bool Published { get => _published; set => _published = value; }

        /// <summary>
        /// Gets or sets a value indicating whether the worksheet is in a transitional worksheet entry formula mode.
        /// </summary>
        public bool TransitionEntry { get => _transitionEntry; set => _transitionEntry = value; }

        /// <summary>
        /// Gets or sets a value indicating whether the worksheet is in transitional formula evaluation mode.
        /// </summary>
        public bool TransitionEvaluation { get => _transitionEvaluation; set => _transitionEvaluation = value; }

        /// <summary>
        /// Gets or sets reference to another located somewhere in the workbook. When the worksheet becomes scrolled, the referenced cell will scroll into view.
        /// </summary>
        public string SyncRef { get => _syncRef; set => _syncRef = value; }

        /// <summary>
        /// Gets or sets the vertical synchronization between the top-left cell of the worksheet and the scrolled             location.
        /// </summary>
        public bool SyncVertical { get => _syncVertical; set => _syncVertical = value; }

        /// <summary>
        /// Gets or sets the horizontal synchronization between the top-left cell of the worksheet and the scrolled             location.
        /// </summary>
        public bool SyncHorizontal { get => _syncHorizontal; set => _syncHorizontal = value; }

        /// <summary>
        /// Gets or sets a value that represents the  tab color for the worksheet.
        /// </summary>
        public SpreadsheetColor TabColor
        {
            get => _tabColor;
            set
            {
                // Notifies on every assignment, even when the value is unchanged. This is the only
                // property in this class that raises PropertyChanged.
                _tabColor = value;
                NotifyPropertyChanged("TabColor");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        internal void NotifyPropertyChanged(string propertyName)
        {
            // Copying to a local keeps the null check and the call on the same delegate if a
            // handler is removed in between.
            PropertyChangedEventHandler h = PropertyChanged;
            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
