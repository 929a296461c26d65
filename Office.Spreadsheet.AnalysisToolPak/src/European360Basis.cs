/*
 * The 30/360 European basis: the year has 360 days and each month counts as 30, with day 31
 * treated as 30 on both dates. Example: Jan 31 to Mar 1 gives 2×30 + (1 − 30) = 31.
 */
using System;

namespace Office.Spreadsheet.AnalysisToolPak
{
    internal class European360Basis : ConstantDateBasis
    {
        #region Overrides of DateBasis

        protected override int DaysInYearImp
        {
            get { return 360; }
        }

        protected override int DayDifferenceImp(DateTime d1, DateTime d2)
        {
            int diff = (d1.Year - d2.Year)*12 + (d1.Month - d2.Month);
            return diff*30 + (Math.Min(d1.Day, 30) - Math.Min(d2.Day, 30));
        }

        #endregion
    }
}
