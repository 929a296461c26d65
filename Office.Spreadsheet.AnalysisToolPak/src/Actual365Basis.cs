/*
 * Counts actual calendar days like the 360-day basis but with a fixed 365-day year, so the 59 days
 * from 2001-01-01 to 2001-03-01 are 59/365 of a year.
 */
using System;

namespace Office.Spreadsheet.AnalysisToolPak
{
    /// <summary>
    /// A year is assumed to have 365 days.
    /// </summary>
    class Actual365Basis : ConstantDateBasis
    {

        protected override int DaysInYearImp
        {
            get { return 365; }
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
