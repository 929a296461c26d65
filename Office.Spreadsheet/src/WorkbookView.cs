/*
 * Holds the workbook window's view settings and reads and writes them as a "workbookView" element.
 * The workbook reference is used to check sheets assigned to ActiveSheet and to turn the active
 * sheet into a tab index when writing. PropertyChanged is raised when ActiveSheet changes. Reading
 * fills the stored tab index but does not select an ActiveSheet.
 */
using System;
using System.Collections.Generic;
using Office.Core.Serialization;
using System.ComponentModel;

namespace Office.Spreadsheet
{
    public class WorkbookView : IOfficeXmlSerializable, INotifyPropertyChanged
    {
        readonly Workbook workbook;

        /// <summary>
        /// Holds the tab index read from XML; WriteXml computes the index from ActiveSheet instead
        /// of using this field.
        /// </summary>
        private int _activeTab = 0;
        
        private WorkbookVisibility visibility;
        private bool showHorizontalScroll = true;

        private bool showVerticalScroll = true;
        private bool minimized = false;

        private bool showSheetTabs = true;

        /// <summary>
        /// Null until a sheet of the workbook is assigned through ActiveSheet.
        /// </summary>
        private Sheet _activeSheet = null;

        private bool autoFilterDateGrouping;

        public WorkbookView(Workbook workbook)
        {
            this.workbook = workbook;
            
        }

        internal Int32 ActiveTab
        {
            get
            {
                return _activeTab;
            }
        }
        

        public WorkbookVisibility Visibility
        {
            get
            {
                return visibility;
            }
            set
            {
                visibility = value;
            }
        }

        public Boolean Minimized
        {
            get
            {
                return minimized;
            }
            set
            {
                minimized = value;
            }
        }

        public Boolean ShowHorizontalScroll
        {
            get
            {
                return showHorizontalScroll;
            }
            set
            {
                showHorizontalScroll = value;
            }
        }

        public Boolean ShowVerticalScroll
        {
            get
            {
                return showVerticalScroll;
            }
            set
            {
                showVerticalScroll = value;
            }
        }

        public Boolean ShowSheetTabs
        {
            get
            {
                return showSheetTabs;
            }
            set
            {
                showSheetTabs = value;
            }
        }

        public Sheet ActiveSheet
        {
            get
            {
                return _activeSheet;
            }
            set
            {
                // Assigning the current sheet again returns early, so no PropertyChanged is raised
                // for an unchanged value.
                if (_activeSheet == value)
                    return;
                // A sheet not found in workbook.Sheets, where IndexOf gives -1, is ignored and the
                // previous sheet stays active.
                int index = workbook.Sheets.IndexOf(value);
                if (index == -1)
                    return;
                
                _activeSheet = value;
                notifyPropertyChanged("ActiveSheet");
            }
        }

        public Boolean AutoFilterDateGrouping
        {
            get
            {
                return autoFilterDateGrouping;
            }
            set
            {
                autoFilterDateGrouping = value;
            }
        }

        private System.ComponentModel.PropertyChangedEventHandler m_PropertyChanged;

        /// <summary>
        /// Both accessors swap the handler list in a compare-exchange loop. Each pass combines or
        /// removes against a snapshot and retries if another thread replaced the field in the
        /// meantime, so concurrent subscriptions are not lost.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler handler;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.m_PropertyChanged;
                do
                {
                    handler = propertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler handler3 = (System.ComponentModel.PropertyChangedEventHandler) Delegate.Combine(handler, value);
                    propertyChanged = System.Threading.Interlocked.CompareExchange(ref this.m_PropertyChanged, handler3, handler);
                }
                while (propertyChanged != handler);
            }

            remove
            {
                System.ComponentModel.PropertyChangedEventHandler handler;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.m_PropertyChanged;
                do
                {
                    handler = propertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler handler3 = (System.ComponentModel.PropertyChangedEventHandler) Delegate.Remove(handler, value);
                    propertyChanged = System.Threading.Interlocked.CompareExchange(ref this.m_PropertyChanged, handler3, handler);
                }
                while (propertyChanged != handler);
            }
        }

        private void notifyPropertyChanged(String propertyName)
        {
            // Raising is skipped when no handler is subscribed.
            if (m_PropertyChanged != null)
            {
                m_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #region IOfficeXmlSerializable Members

        /// <summary>
        /// Reads the workbookView element and falls back to the given default for each absent
        /// attribute. activeTab only fills _activeTab and does not select ActiveSheet.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext child = context.Read("workbookView"))
            {
                this.Minimized = child.GetOptionalBoolean("minimized", false);
                this.ShowHorizontalScroll = child.GetOptionalBoolean("showHorizontalScroll", true);
                // showVerticalScroll and showSheetTabs are assigned to the fields directly. Their
                // setters only assign, so the effect is the same as using the properties.
                this.showVerticalScroll = child.GetOptionalBoolean("showVerticalScroll", true);
                this.showSheetTabs = child.GetOptionalBoolean("showSheetTabs", true);
                this._activeTab = child.GetOptionalInteger("activeTab", 0);
                this.autoFilterDateGrouping = child.GetOptionalBoolean("autoFilterDateGrouping", true);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext child = context.Write("workbookView"))
            {
                // The last argument of each SetOptional call matches the default ReadXml uses for
                // the same attribute, so a written value reads back unchanged.
                child.SetOptionalBoolean("minimized", this.Minimized, false);
                child.SetOptionalBoolean("showHorizontalScroll", ShowHorizontalScroll, true);
                child.SetOptionalBoolean("showVerticalScroll", this.showVerticalScroll, true);
                child.SetOptionalBoolean("showSheetTabs", this.showSheetTabs, true);
                // activeTab is computed from ActiveSheet's position in Sheets. When IndexOf gives
                // -1, as for a sheet not in the list, the attribute is not written, and ReadXml
                // then falls back to 0.
                int activeIndex = workbook.Sheets.IndexOf(this.ActiveSheet);
                if (activeIndex != -1)
                    child.SetOptionalInteger("activeTab", activeIndex, 0);
                child.SetOptionalBoolean("autoFilterDateGrouping", autoFilterDateGrouping, true);
            }

        }

        #endregion

        /// <summary>
        /// Lets internal callers reach the explicit interface ReadXml by calling it through an
        /// IOfficeXmlSerializable reference to this.
        /// </summary>
        internal void ReadXml(ReadContext context)
        {
            IOfficeXmlSerializable itemSerializable = this;
            itemSerializable.ReadXml(context); 
        }
    }
}
