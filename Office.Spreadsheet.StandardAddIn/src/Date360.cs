namespace Office.Spreadsheet.StandardAddIn {
    using System;

    /// <summary>
    /// A date on the 360-day calendar of twelve 30-day months. With adjustEndOfMonth a 31st counts
    /// as the 30th (European method, and every start date); without it a 31st is kept, and the
    /// difference cuts it to the 30th only when the start date is on the 30th (US method).
    /// </summary>
    internal struct Date360 {
        private readonly int _year;
        private readonly int _month;
        private readonly int _day;

        public Date360(DateTime date, bool adjustEndOfMonth) {
            _year = date.Year;
            _month = date.Month;
            _day = adjustEndOfMonth && date.Day == 31 ? 30 : date.Day;
        }

        /// <summary>
        /// Days from start to end, with 30 days to a month and 360 to a year.
        /// </summary>
        public static int operator -(Date360 end, Date360 start) {
            int endDay = end._day == 31 && start._day >= 30 ? 30 : end._day;
            return (end._year - start._year) * 360 + (end._month - start._month) * 30 + (endDay - start._day);
        }
    }
}
