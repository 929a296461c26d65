/*
 * Defines abstract day-count conventions, chosen by number or enum through GetBasis. DayDifference
 * puts the later date first before calling a basis's DayDifferenceImp, then negates the result if
 * it swapped the dates. ConstantDateBasis serves bases with a fixed year length, so year fractions
 * are days over that length.
 */
using System;


namespace Office.Spreadsheet.AnalysisToolPak
{
    abstract class DateBasis
    {
        public abstract int DaysInYear(DateTime dt);
        protected abstract int DayDifferenceImp(DateTime d1, DateTime d2);
        abstract internal double CoupDays(DateTime settlement, DateTime maturity, CouponType type);
        abstract internal double YearDifference(DateTime d1, DateTime d2);

        public static DateBasis GetBasis(int t)
        {
            // The int is cast straight to the enum, so any number without a case below ends in
            // NotSupportedException.
            return GetBasis((DateBasisType)t);
        }
        public static DateBasis GetBasis(DateBasisType basis)
        {
            switch (basis)
            {
                case DateBasisType.Actual360: return new Actual360Basis();
                case DateBasisType.Actual365: return new Actual365Basis();
                case DateBasisType.ActualActual: return new ActualActualBasis();
                case DateBasisType.European360: return new European360Basis();
                case DateBasisType.Nasd30360: return new Nasd30360Basis();
                default: throw new NotSupportedException();
            }
        }

        internal static bool IsValidBasis(int basis)
        {
            return basis >= 0 && basis <= 4;
        }

        internal int DayDifference(DateTime d1, DateTime d2)
        {
            if (d1 < d2)
                return - DayDifferenceImp(d2, d1);
            return DayDifferenceImp(d1, d2);
        }
    }

    /// <summary>
    /// Parent for bases using fixed day counts in a year.
    /// </summary>
    abstract class ConstantDateBasis : DateBasis
    {
        protected abstract int DaysInYearImp { get; }

        public override int DaysInYear(DateTime dt)
        {
            return DaysInYearImp;
        }

        internal override double YearDifference(DateTime d1, DateTime d2)
        {
            // Calls DayDifferenceImp directly rather than DayDifference, so each implementation
            // must handle d1 earlier than d2 itself.
            double days = DayDifferenceImp(d1, d2);
            return days / DaysInYearImp;
        }
        internal override double CoupDays(DateTime settlement, DateTime maturity, CouponType convention)
        {
            // With 360 days and a frequency value of 2 the period is 180 days; the double cast
            // keeps fractions such as 365/2 = 182.5.
            return (double)DaysInYearImp / (int)convention.Frequency;
        }
    }
}
