/*
 * Holds a sheet's print flags and maps each one to an attribute of a printOptions XML element.
 * Each attribute is read and written with the same default value, so absent attributes and default
 * values round-trip. GridLinesVisible and RowColumnHeadersVisible raise PropertyChanged; the
 * centering flags and GridLinesSet do not.
 */
using System.ComponentModel;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Print options for the sheet page
    /// </summary>
    public class PrintOptions: IOfficeXmlSerializable, INotifyPropertyChanged
    {
        #region Implementation of IOfficeXmlSerializable
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext ctx = context.Read("printOptions"))
            {
                // Absent attributes read as false, except gridLinesSet, which reads as true.
                horizontalCentered = ctx.GetOptionalBoolean("horizontalCentered", false);
                verticalCentered = ctx.GetOptionalBoolean("verticalCentered", false);
                headings = ctx.GetOptionalBoolean("headings", false);
                gridLines = ctx.GetOptionalBoolean("gridLines", false);
                gridLinesSet = ctx.GetOptionalBoolean("gridLinesSet", true);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext ctx = context.Write("printOptions"))
            {
                ctx.SetOptionalBoolean("horizontalCentered", horizontalCentered, false);
                ctx.SetOptionalBoolean("verticalCentered", verticalCentered, false);
                ctx.SetOptionalBoolean("headings", headings, false);
                ctx.SetOptionalBoolean("gridLines", gridLines, false);
                ctx.SetOptionalBoolean("gridLinesSet", gridLinesSet, true);
            }
        }

        #endregion

        /// <summary>
        /// Starts as false on a new instance, even though a missing gridLinesSet attribute reads as
        /// true.
        /// </summary>
        bool gridLinesSet;
        bool verticalCentered;
        bool horizontalCentered;
        bool gridLines;
        bool headings;

        public bool GridLinesSet
        {
            get { return gridLinesSet; }
            set { gridLinesSet = value; }
        }

        public bool VerticalCentered
        {
            get { return verticalCentered; }
            set { verticalCentered = value; }
        }

        public bool HorizontalCentered
        {
            get { return horizontalCentered; }
            set { horizontalCentered = value; }
        }

        /// <summary>
        /// Backed by the gridLines attribute.
        /// </summary>
        public bool GridLinesVisible
        {
            get { return gridLines; }
            set
            {
                // Notifies only on an actual change, unlike RowColumnHeadersVisible, which
                // notifies on every set.
                if (gridLines == value) return;
                gridLines = value;
                NotifyPropertyChanged("GridLinesVisible");
            }
        }

        /// <summary>
        /// Backed by the headings attribute.
        /// </summary>
        public bool RowColumnHeadersVisible
        {
            get { return headings; }
            set
            {
                headings = value;
                NotifyPropertyChanged("RowColumnHeadersVisible");
            }
        }

        #region INotifyPropertyChanged Impl

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
