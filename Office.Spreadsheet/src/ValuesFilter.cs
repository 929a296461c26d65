/*
 * Filters cells by a list of allowed values kept as text, and reads and writes that list as a
 * filters XML element. Reading clears Filters, takes the val of each leading filter element, then
 * appends any dateGroupItem children. Writing emits the same parts in the same order. GetValue
 * turns a cell's value into text and tests whether the list contains exactly that text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Office.Core.Serialization;

namespace Office.Spreadsheet {
    public class ValuesFilter : Filter {
        readonly List<String> _filters = new List<string>();
        readonly List<DateGroupItem> _dateGroupItems = new List<DateGroupItem>();
        const string xmlName = "filters";

        internal override void ReadXmlCore(ReadContext context) {
            using (var filters = context.Read(xmlName)) {
                Blank = filters.GetOptionalBoolean("blank", false);
                CalendarType = filters.GetOptionalEnum("calendarType", CalendarType.None);
                Filters.Clear();
                // The loop runs only while the reader sits on a filter element, so only the filter
                // elements that come before the dateGroupItem elements are read here.
                while (filters.ReaderLocalName == "filter")
                    using (var filter = filters.Read("filter"))
                        Filters.Add(filter.GetString("val"));
                DateGroupItems.AddRange(filters.ReadOptionalWhile<DateGroupItem>("dateGroupItem"));
            }
        }
        internal override void WriteXmlCore(WriteContext context) {
            using (var setter = context.Write(xmlName)) {
                setter.SetOptionalBoolean("blank", Blank, false);
                setter.SetOptionalEnum("calendarType", CalendarType, CalendarType.None);
                foreach (var filter in Filters)
                    using (var tmp = setter.Write("filter"))
                        tmp.SetString("val", filter);
                foreach (var dateGroupItem in DateGroupItems)
                    setter.WriteElement(dateGroupItem);
            }
        }
        public List<String> Filters { get { return _filters; } }
        public List<DateGroupItem> DateGroupItems { get { return _dateGroupItems; } }
        public bool Blank { get; set; }
        public CalendarType CalendarType { get; set; }

        internal override bool GetValue(Cell cell) {
            var val = cell.Value;
            // A cell with no value passes only when blanks are included.
            if (val == null)
                return Blank;
            // Errors compare as their code, such as #N/A, and booleans as TRUE or FALSE.
            if (val is String || val is Error)
                return Filters.Contains(val.ToString());
            if (val is bool)
                return Filters.Contains((bool)val ? "TRUE" : "FALSE");
            // Numbers use invariant-culture text, so 1.5 must be listed as "1.5". The match is
            // exact text, so 3 matches "3" but not "3.0".
            if (val is double)
                return Filters.Contains(((double)val).ToString(CultureInfo.InvariantCulture));
            // Dates are compared as the workbook's serial number, in the same text form as
            // numbers. Any other value type throws NotSupportedException.
            if (val is DateTime) {
                double dateTimeVal = cell.Worksheet.Workbook.DateTimeToDouble((DateTime)val);
                return Filters.Contains(dateTimeVal.ToString(CultureInfo.InvariantCulture));
            }

            throw new NotSupportedException();
        }
    }
}
