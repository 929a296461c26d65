/*
 * CellStyle is a named wrapper around a StyleRecord, which holds all of its formatting. Every
 * formatting property reads from Record, and only Foreground and Background also write to it. Name
 * is the one value the style keeps itself, and it is the only property that raises
 * PropertyChanged. ReadXml swaps the record made by the constructor for an entry from a list that
 * was loaded earlier, so that list must be filled before any cellStyle element is read.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

using Office.Core;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    /// <summary>
    /// CellStyle represents the formatting to apply to cells.
    /// </summary>
    public class CellStyle : INotifyPropertyChanged
    {
        #region Constructor
        public CellStyle()
        {
            Record = new StyleRecord();
        }

        /// <summary>
        /// The name goes into the field directly, so no PropertyChanged event fires for the
        /// starting name.
        /// </summary>
        public CellStyle(string name)
        {
            this.name = name;
            Record = new StyleRecord();
        }
        #endregion

        /// <summary>
        /// Reads a cellStyle element. The name attribute is optional and may come back null. The
        /// xfId attribute is required and is a zero-based index into cellStyleRecords. For example,
        /// xfId 2 picks cellStyleRecords[2]. An index outside the list makes the List indexer throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal void ReadXml(ReadContext context, System.Collections.Generic.List<StyleRecord> cellStyleRecords)
        {
            using (var c = context.Read("cellStyle"))
            {
                Name = c.GetOptionalString("name");
                Record = cellStyleRecords[c.GetInteger("xfId")];
            }
        }

        #region Private internal members.

        /// <summary>
        /// This is the backing store for every formatting property below; Name is the only value
        /// not kept here.
        /// </summary>
        internal StyleRecord Record { get; set; }
        #endregion


        #region Public Properties

        /// <summary>
        /// Writes go straight into Record and raise no PropertyChanged; only Name notifies
        /// listeners.
        /// </summary>
        public SpreadsheetColor Foreground
        {
            get { return Record.Foreground; }
            set { Record.Foreground = value; }
        }

        public double FontSize
        {
            get { return Record.FontSize; }
        }

        public Borders Borders
        {
            get { return Record.Borders; }
        }

        public FontWeight FontWeight
        {
            get { return Record.FontWeight; }
        }

        public Format Format
        {
            get { return Record.Format; }
        }

        public Fill Background
        {
            get { return Record.Background; }
            set { Record.Background = value; }
        }

        public FontStyle FontStyle
        {
            get { return Record.FontStyle; }
        }

        public FontFamily FontFamily
        {
            get { return Record.FontFamily; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; NotifyPropertyChanged("Name"); }
        }

        #endregion
        string name;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when at least one handler is attached.
        /// </summary>
        void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
