/*
 * 30/360 day count in which every month counts as 30 days over a 360-day year, so 2001-03-15 minus
 * 2001-01-10 is 2·30 + 5 = 65.
 */
using System;

namespace Office.Spreadsheet.AnalysisToolPak
{
    /// <summary>
    /// A year is assumed to have 360 days.
    /// </summary>
    class Nasd30360Basis : ConstantDateBasis
    {
        protected override int DaysInYearImp
        {
            get { return 360; }
        }

        protected override int DayDifferenceImp(DateTime d1, DateTime d2)
        {
            if (d1 < d2)
                return - DayDifferenceImp(d2, d1);
            int monthsDiff = ((d1.Year - d2.Year) * 12 + d1.Month - d2.Month);
            int diff = monthsDiff * 30 + d1.Day - d2.Day;
            // If the earlier date is in February of the same year and the later one is not, 1 day
            // is taken off in leap years and 2 otherwise: 2001-03-01 minus 2001-02-28 gives 30 + 1
            // − 28 = 3, then 1.
            if(d2.Month == 2 && d1.Month != 2 && d2.Year == d1.Year)
                if(DateTime.IsLeapYear(d1.Year))
                    return diff - 1;
                else
                    return diff - 2;
            return diff;
        }
    }
}
