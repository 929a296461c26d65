/*
 * Counts actual calendar days between two dates against a fixed 360-day year, so 2001-03-01 minus
 * 2001-01-01 gives 59 days, a year fraction of 59/360.
 */
using System;

namespace Office.Spreadsheet.AnalysisToolPak
{
    /// <summary>
    /// A year is assumed to have 360 days.
    /// </summary>
    class Actual360Basis : ConstantDateBasis
    {
        protected override int DaysInYearImp
        {
            get { return 360; }
        }

        protected override int DayDifferenceImp(DateTime d1, DateTime d2)
        {
            int days1, days2;
            days1 = (d1 - new DateTime(1900, 1, 1)).Days;
            days2 = (d2 - new DateTime(1900, 1, 1)).Days;

            return days1 - days2;

        }
    }
}
