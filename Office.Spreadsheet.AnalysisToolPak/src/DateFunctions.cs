/*
 * Spreadsheet date functions. WeekNum works from the day of the year, and YearFrac hands the work
 * to the DateBasis chosen by basis. NetWorkDays counts Monday to Friday days arithmetically, then
 * subtracts holidays that fall on a weekday inside the range.
 */
using System;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.AnalysisToolPak
{
    [AddInFunctions]
    [AllowStringToDateTimeConversion]
    [AllowDoubleToDateTimeConversion]
    public class DateFunctions
    {
        public static int WeekNum(DateTime serial_number, [Optional(1)] int return_type)
        {
            return serial_number.DayOfYear / 7 + 1;
        }

        public static double YearFrac(DateTime start_date, DateTime end_date,
            [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            var dateBasis = DateBasis.GetBasis(basis);
            // end_date goes first so that YearDifference returns a positive fraction when
            // start_date is earlier.
            return dateBasis.YearDifference(end_date, start_date);
        }

        [AllowDoubleToDateTimeConversion]
        public static int NetWorkDays(DateTime start_date, DateTime end_date,
            [Optional(null)] [TreatArrayValueColumnAsDateTimeArray] DateTime[] holidays)
        {
            // Ignore time of day
            start_date = start_date.Date;
            end_date = end_date.Date;
            if (end_date < start_date)
                return -NetWorkDays(end_date, start_date, holidays);

            // fd is the first Sunday on or after start_date and ld is the last Sunday on or before
            // end_date; each whole week between them adds five days. The partial weeks at each end
            // are added after that. Example: Wednesday 2024-01-03 to Tuesday 2024-01-16 gives 5 +
            // 3 + 2 = 10.
            int d = DayOf(start_date);
            d = 7 - d;
            d %= 7;
            DateTime fd = start_date.AddDays(d);
            d = DayOf(end_date);
            DateTime ld = end_date.AddDays(-d);
            var daysBetween = ld - fd;
            int f = (int)daysBetween.TotalDays;
            f = (f / 7) * 5;
            f += (6 - DayOf(start_date)) % 6;
            f += Math.Min(DayOf(end_date), 5);
            if (holidays != null)
            {
                // Weekend holidays were never counted, so they are skipped. Each weekday holiday
                // in range removes one day, so a date listed twice removes two.
                foreach (DateTime holiday in holidays)
                {
                    switch (holiday.DayOfWeek)
                    {
                        case DayOfWeek.Sunday:
                        case DayOfWeek.Saturday:
                            continue;

                        default:
                            if (start_date <= holiday && holiday <= end_date)
                                f--;
                            break;
                    }
                }
            }

            return f;
        }

        private static int DayOf(DateTime dt)
        {
            return (int)dt.DayOfWeek;
        }
    }
}
