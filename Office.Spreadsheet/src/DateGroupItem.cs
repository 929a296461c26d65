/*
 * Carries a year with optional month, day, hour, minute and second parts plus a DateTimeGrouping
 * value, and reads and writes them as attributes of a "dateGroupItem" element. Year and the
 * grouping go through the required getters and setters, and the other parts go through the
 * optional, nullable ones. The writer mirrors the reader's split attribute by attribute.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
    public class DateGroupItem : IOfficeXmlSerializable
    {
        /// <summary>
        /// Parts are stored exactly as they are read. Nothing here checks their ranges or whether
        /// they agree with DateTimeGrouping, so a month of 13 would be kept.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            const string xmlName = "dateGroupItem";
            using (ReadContext main = context.Read(xmlName))
            {
                Year = main.GetInteger("year");
                Month = main.GetOptionalInteger("month");
                Day = main.GetOptionalInteger("day");
                Hour = main.GetOptionalInteger("hour");
                Minute = main.GetOptionalInteger("minute");
                Second = main.GetOptionalInteger("second");
                DateTimeGrouping = main.GetEnum<DateTimeGrouping>("dateTimeGrouping");
            }
        }

        /// <summary>
        /// Uses the same attribute names as ReadXml, so a written item reads back into the same
        /// values.
        /// </summary>
        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            const string xmlName = "dateGroupItem";
            using (WriteContext main = context.Write(xmlName))
            {
                main.SetInteger("year", Year);
                main.SetOptionalInteger("month", Month);
                main.SetOptionalInteger("day", Day);
                main.SetOptionalInteger("hour", Hour);
                main.SetOptionalInteger("minute", Minute);
                main.SetOptionalInteger("second", Second);
                main.SetEnum<DateTimeGrouping>("dateTimeGrouping", DateTimeGrouping);
            }
        }

        private int _year;
        public int Year
        {
            get { return _year; }
            set { _year = value; }
        }

        /// <summary>
        /// Null means the part has no value; ReadXml fills this and the following parts from
        /// optional attributes.
        /// </summary>
        private int? _month;
        public int? Month
        {
            get { return _month; }
            set { _month = value; }
        }

        private int? _day;
        public int? Day
        {
            get { return _day; }
            set { _day = value; }
        }

        private int? _hour;
        public int? Hour
        {
            get { return _hour; }
            set { _hour = value; }
        }

        private int? _minute;
        public int? Minute
        {
            get { return _minute; }
            set { _minute = value; }
        }

        private int? _second;
        public int? Second
        {
            get { return _second; }
            set { _second = value; }
        }

        private DateTimeGrouping _dateTimeGrouping;
        public DateTimeGrouping DateTimeGrouping
        {
            get { return _dateTimeGrouping; }
            set { _dateTimeGrouping = value; }
        }
    }
}
