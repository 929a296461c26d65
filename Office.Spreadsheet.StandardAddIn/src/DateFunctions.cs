/*
 * Worksheet date and time functions, each a static and independent method. Most read one component
 * of a DateTime or shift it with the DateTime calendar methods. Date instead normalises
 * out-of-range months and days by recursion and day arithmetic. A few return worksheet errors for
 * bad input rather than throwing.
 */
using System;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.StandardAddIn {

    [AddInFunctions()]
    [AllowDoubleToDateTimeConversion()]
    [AllowStringToDateTimeConversion()]
    public class DateFunctions {

        public static object Date(int year, int month, int day) {

            if (year < 0 || month < 0 || day < 0)
                return Errors.ValueError;

            // Years up to 1899 are offsets from 1900, so year 108 becomes 2008, while 1900 and
            // later stay as given.
            if (year <= 1899)
                year = 1900 + year;

            // A month beyond 12 rolls into later years, e.g. month 14 becomes February of the next
            // year. A month of 0 rolls back to December of the previous year.
            if (month > 12)
                return Date(year + 1, month - 12, day);
            // Month 0 starts from 1 January, steps back a month, then adds day - 1, so
            // Date(2008,0,15) gives 15 Dec 2007.
            if (month == 0)
                return new DateTime(year, 1, 1).AddMonths(-1).AddDays(day - 1);

            // A day past the month's end rolls forward, e.g. 2 Feb 31 becomes 3 Mar; a day of 0
            // rolls back to the last day of the previous month.
            if (day == 0 || day > DateTime.DaysInMonth(year, month))
                return new DateTime(year, month, 1).AddDays(day - 1);

            return new DateTime(year, month, day);
        }

        public static DateTime DateValue(string date_text) {
            return DateTime.Parse(date_text);
        }

        public static int Day(DateTime serial_number) {
            return serial_number.Day;
        }

        /// <summary>
        /// The start date is built with the true flag whatever method is, while only the end date
        /// uses method; the result is the Date360 difference.
        /// </summary>
        public static int Days360(DateTime start_date, DateTime end_date, [Optional(false)] bool method) {
            Date360 d1 = new Date360(start_date, true);
            Date360 d2 = new Date360(end_date, method);
            return d2 - d1;
        }

        public static DateTime EDate(DateTime start_date, int months) {
            return start_date.AddMonths(months);
        }

        /// <summary>
        /// Adds the months, then steps one day at a time until the next day falls in another month,
        /// so 15 Jan 2008 plus 1 month ends on 29 Feb 2008.
        /// </summary>
        public static DateTime EOMonth(DateTime start_date, int months) {
            DateTime result = start_date.AddMonths(months);
            while (true) {
                DateTime tomorrow = result.AddDays(1);
                if (tomorrow.Month != result.Month)
                    break;

                result = tomorrow;
            }

            return result;
        }

        public static int Hour(DateTime serial_number) {
            return serial_number.Hour;
        }

        public static int Minute(DateTime serial_number) {
            return serial_number.Minute;
        }

        public static int Month(DateTime serial_number) {
            return serial_number.Month;
        }

        public static DateTime Now() {
            return DateTime.Now;
        }

        public static int Second(DateTime serial_number) {
            return serial_number.Second;
        }

        /// <summary>
        /// The time is placed on 1 January 1900; an hour, minute or second outside the DateTime
        /// ranges throws rather than rolling over.
        /// </summary>
        public static DateTime Time(int hour, int minute, int second) {
            return new DateTime(1900, 1, 1, hour, minute, second);
        }

        public static double TimeValue([WorksheetContext] IWorksheet worksheet, string text) {
            DateTime dt = DateTime.Parse(text);
            double serialDateTime = worksheet.Workbook.DateTimeToDouble(dt);
            // Dropping the whole days leaves the time fraction, e.g. a serial of 39448.75 gives
            // 0.75.
            return serialDateTime - (int)serialDateTime;
        }

        public static DateTime Today() {
            return DateTime.Today;
        }

        public static object WeekDay(DateTime serial_number, [Optional(1)] int return_type) {

            int actual = (int)serial_number.DayOfWeek;
            switch (return_type) {

                case 1:
                case 2:
                    // Sun to Sat = 1 to 7 or Mon to Sun = 1 to 7
                    return (actual - return_type + 9 - 1) % 7 + 1;

                case 3:
                    // Mon to Sun = 0 to 6
                    return (actual - return_type + 9) % 7;

                default:
                    return Errors.NumError;

            }
        }

        public static int Year(DateTime serial_number) {
            return serial_number.Year;
        }

    }

}
