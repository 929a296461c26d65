/*
 * Implements the actual/actual day-count basis: years have 365 or 366 days and day differences are
 * plain calendar-day counts. CoupCd is public and static, so the coupon functions in
 * FinancialFunctions call it directly whatever basis they use for counting days. CoupDays measures
 * the coupon period around settlement between the two dates CoupCd returns.
 */
using System;

namespace Office.Spreadsheet.AnalysisToolPak
{
    internal class ActualActualBasis : DateBasis
    {
        public override int DaysInYear(DateTime dt)
        {
            return DateTime.IsLeapYear(dt.Year) ? 366 : 365;
        }

        internal override double CoupDays(DateTime settlement, DateTime maturity, CouponType type)
        {
            DateTime prevCouponDate = CoupCd(settlement, maturity, type.Frequency, true, false);
            DateTime nextCouponDate = CoupCd(settlement, maturity, type.Frequency, true, true);
            return DayDifferenceImp(nextCouponDate, prevCouponDate);
        }

        /// <summary>
        /// A reversed pair is handled by recursion with the dates swapped and the result negated,
        /// so the body below always has d1 on or after d2.
        /// </summary>
        internal override double YearDifference(DateTime d1, DateTime d2)
        {
            if (d1 < d2)
                return -YearDifference(d2, d1);
            bool addYearOverflow = d2.AddYears(1) < d1;
            if (!addYearOverflow)
            {
                // Within one year the span is divided by 366 when a 29 February can fall inside
                // it, otherwise 365. Example: 2023-03-01 to 2024-03-01 is 366 days and d1 is past
                // February in leap year 2024, so the result is 366/366 = 1.
                return (d1 - d2).Days/(365d + ((DateTime.IsLeapYear(d2.Year) && d2.Month < 3) || (DateTime.IsLeapYear(d1.Year) && ((d1.Month == 2 && d1.Day == 29) || (d1.Month > 2))) ? 1d : 0d));
            }
            // Longer spans divide by the average year length over d2's year through d1's year.
            // Example: 2020-01-01 to 2022-06-30 gives t = 3 and days = 731 + 365 - 1095 = 1, so b
            // = 365 + 1/3.
            int t = d1.Year + 1 - d2.Year;
            DateTime d = new DateTime(d2.Year, 1, 1);
            DateTime d3 = new DateTime(d1.Year, 1, 1);
            var days = (d3 - d).Days + DaysInYear(d1) - 365 * (d1.Year + 1 - d2.Year);
            double b = 365d + (double)days / (double)t;
            return (d1 - d2).Days / b;
        }

        /// <summary>
        /// Steps back from maturity in multiples of 12/freq months until a date is on or before
        /// settlement, and with next set moves one step forward again. When maturity falls on a
        /// month's last day, each candidate is moved to its month's last day. Example: maturity
        /// 2025-06-30, settlement 2024-01-15, freq with int value 2: the candidates are 2024-12-31,
        /// 2024-06-30 and 2023-12-31, and next gives 2024-06-30.
        /// </summary>
        public static DateTime CoupCd(DateTime settlement, DateTime maturity, Frequency freq, bool endOfMonth, bool next)
        {
            var isEndOfMonth = endOfMonth && maturity.Day == DateTime.DaysInMonth(maturity.Year, maturity.Month);
            var monthJump = 12/(int) freq;
            var settlementMaturityYearDiff = maturity.Year - settlement.Year;
            // The counter starts at (years - 1) × periods per year, so the search skips the
            // periods that surely fall after settlement.
            if (settlementMaturityYearDiff > 0)
                settlementMaturityYearDiff = ((settlementMaturityYearDiff - 1) * (int)freq);

            DateTime resultDate;
            do
            {
                resultDate = maturity;
                settlementMaturityYearDiff += 1;
                resultDate = resultDate.AddMonths(-settlementMaturityYearDiff * monthJump);
                if (isEndOfMonth)
                {
                    var daysInMonth = DateTime.DaysInMonth(resultDate.Year, resultDate.Month);
                    resultDate = new DateTime(resultDate.Year, resultDate.Month, daysInMonth);
                }
            } while (settlement < resultDate);
            if (next)
            {
                resultDate = maturity;
                settlementMaturityYearDiff -= 1;
                resultDate = resultDate.AddMonths(-settlementMaturityYearDiff * monthJump);
                if (isEndOfMonth)
                {
                    var daysInMonth = DateTime.DaysInMonth(resultDate.Year, resultDate.Month);
                    resultDate = new DateTime(resultDate.Year, resultDate.Month, daysInMonth);
                }
            }
            return resultDate;
        }

        protected override int DayDifferenceImp(DateTime d1, DateTime d2)
        {
            var days1 = ( d1 - new DateTime(1900, 1, 1) ).Days;
            var days2 = ( d2 - new DateTime(1900, 1, 1) ).Days;
            return days1 - days2;
        }
    }
}
