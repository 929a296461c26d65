/*
 * Models one column of an autofilter and a container of table entries, both read from and written
 * to spreadsheet XML through IOfficeXmlSerializable. A FilterColumn belongs to an AutoFilter and
 * its range. In XML it stores its column as an offset from the left edge of the range, and it
 * holds at most one filter, whose type is chosen by the name of the child element. Changing the
 * filter reapplies the whole autofilter before listeners are notified. Tables keeps its child
 * entries in the order they were read and writes them back in that same order.
 */
using System;
using System.Collections.Generic;
using Office.Core;
using Office.Core.Serialization;
using Office.Spreadsheet.Data;
using Office.Spreadsheet.Extensibility;
using Office.Spreadsheet.Internals;
using System.ComponentModel;

namespace Office.Spreadsheet {
    public class FilterColumn : IOfficeXmlSerializable, INotifyPropertyChanged {
        private readonly AutoFilter _autoFilter;
        private readonly Range _range;
        private Column _column;
        private Filter _filter;
        /// <summary>
        /// The button flags start as shown and not hidden, which matches the defaults used when
        /// reading and writing these optional attributes.
        /// </summary>
        private bool _showButton = true;
        private bool _hiddenButton;

        internal FilterColumn(AutoFilter autoFilter, Range r) {
            _autoFilter = autoFilter;
            _range = r;
        }

        internal FilterColumn(AutoFilter autoFilter, Range range, Column column)
            : this(autoFilter, range) {
            _column = column;
        }

        internal AutoFilter AutoFilter {
            get { return _autoFilter; }
        }

        public Range Range {
            get { return _range; }
        }

        public Column Column {
            get { return _column; }
            internal set { _column = value; }
        }

        /// <summary>
        /// Picks the filter class from the current element name and lets that filter read itself;
        /// with no element left it returns null, and an unknown name throws NotSupportedException.
        /// </summary>
        private static Filter ReadFilter(ReadContext context) {
            Filter filter;

            switch (context.ReaderLocalName) {
                case "customFilters":
                    filter = new CustomFilters();
                    break;
                case "filters":
                    filter = new ValuesFilter();
                    break;
                case "top10":
                    filter = new Top10Filter();
                    break;
                case "dynamicFilter":
                    filter = new DynamicFilter();
                    break;
                case "colorFilter":
                    filter = new ColorFilter();
                    break;
                case "iconFilter":
                    filter = new IconFilter();
                    break;
                case null:
                    return null;
                default:
                    throw new NotSupportedException();
            }

            // The filter reads itself through the serialisation interface; the cast throws
            // InvalidCastException for a filter type that does not implement it.
            var serializable = (IOfficeXmlSerializable)filter;
            serializable.ReadXml(context);
            return filter;
        }

        void IOfficeXmlSerializable.ReadXml(ReadContext context) {
            using (ReadContext child = context.Read("filterColumn")) {
                // colId is relative to the range: with a range starting at column index 3, colId 2
                // maps to column index 5.
                int colId = child.GetInteger("colId");
                _column = Range.Worksheet.Columns[Range.TopLeft.Column.Index + colId];
                HiddenButton = child.GetOptionalBoolean("hiddenButton", false);
                ShowButton = child.GetOptionalBoolean("showButton", true);
                // Assigning through the property calls AutoFilter.Apply during reading, so the
                // owning autofilter must already be usable at this point.
                Filter = ReadFilter(child);
            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context) {
            // A column without a filter writes nothing, so its button flags are not saved.
            if (Filter == null) {
                return;
            }

            using (WriteContext child = context.Write("filterColumn")) {
                // This reverses the mapping used when reading: column index 5 in a range starting
                // at column 3 is written as colId 2.
                child.SetInteger("colId", Column.Index - Range.TopLeft.Column.Index);
                child.SetOptionalBoolean("hiddenButton", HiddenButton, false);
                child.SetOptionalBoolean("showButton", ShowButton, true);
                child.WriteOptionalElement(Filter);
            }
        }

        /// <summary>
        /// Every assignment, null included, reapplies the autofilter before the change event is
        /// raised.
        /// </summary>
        public Filter Filter {
            get { return _filter; }
            set {
                _filter = value;
                AutoFilter.Apply();
                NotifpPropertyChanged("Filter");
            }
        }

        public bool ShowButton {
            get { return _showButton; }
            set {
                _showButton = value;
                NotifpPropertyChanged("ShowButton");
            }
        }

        public bool HiddenButton {
            get { return _hiddenButton; }
            set {
                _hiddenButton = value;
                NotifpPropertyChanged("HiddenButton");
            }
        }

        private void NotifpPropertyChanged(String propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The range without its first row: a range whose top-left cell is at row 0, column 2,
        /// spanning 5 rows and 3 columns, yields row 1, column 2 through row 4, column 4.
        /// </summary>
        internal Range RangeWithoutHeader {
            get {
                Cell topLeft = Range.TopLeft;
                return new MultiCellsRange(Range.Worksheet[topLeft.Row.Index + 1, topLeft.Column.Index],
                    Range.Worksheet[topLeft.Row.Index + Range.RowSpan - 1, topLeft.Column.Index + Range.ColumnSpan - 1]);
            }
        }
    }
}


namespace Office.Spreadsheet.Data {
    public class Tables : IOfficeXmlSerializable {
        /// <summary>
        /// Holds entries of mixed kinds in document order, so writing reproduces the order in which
        /// they were read.
        /// </summary>
        private readonly List<IOfficeXmlSerializable> _items = new List<IOfficeXmlSerializable>();

        void IOfficeXmlSerializable.ReadXml(ReadContext context) {
            using (ReadContext child = context.Read("tables")) {
                // Loops until no element remains, so each ReadElement call must move the reader
                // past the element it consumed.
                while (child.ReaderLocalName != null) {
                    switch (child.ReaderLocalName) {
                        case "x":
                            _items.Add(child.ReadElement<Index>());
                            break;
                        case "m":
                            _items.Add(child.ReadElement<TableMissing>());
                            break;
                        case "s":
                            _items.Add(child.ReadElement<StringValue>());
                            break;
                        default:
                            // Any child other than x, m or s throws, with the element name as the
                            // message.
                            throw new NotSupportedException(child.ReaderLocalName);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the wrapper element even when there are no entries.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context) {
            using (WriteContext child = context.Write("tables")) {
                foreach (IOfficeXmlSerializable item in _items) {
                    child.WriteElement(item);
                }
            }
        }
    }
}
