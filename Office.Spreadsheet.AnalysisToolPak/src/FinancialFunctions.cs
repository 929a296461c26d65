/*
 * Spreadsheet functions for bonds, discounted securities, Treasury bills and loans. Most of them
 * report bad input by returning an error object, which is why they return object. Date-based
 * functions get a DateBasis from basis and combine its DayDifference and DaysInYear. CoupDayBS,
 * CoupDaysNc, CoupNCD and CoupPCD take coupon dates from ActualActualBasis.CoupCd whatever the
 * basis. The T-bill functions count actual days themselves against fixed 360- or 365-day years,
 * and the payment functions call LoanFunctions.
 */
using System;
using Office.Spreadsheet.Extensibility;
using Office.Spreadsheet.StandardAddIn;

namespace Office.Spreadsheet.AnalysisToolPak
{
    [AddInFunctions]
    [AllowStringToDateTimeConversion]
    [AllowDoubleToEnumConversion]
    public static class FinancialFunctions
    {
        /// <summary>
        /// Interest accrued on a security that pays at maturity: par × rate × days from issue to
        /// settlement / days in the issue year. Example: par 1000, rate 0.1, 90 days, 360-day year
        /// gives 25.
        /// </summary>
        private static object AccrIntM(DateTime issue, DateTime settlement,
            double rate, double par, [Optional(0)] int basis)
        {
            if (!DateBasis.IsValidBasis(basis))
                return Errors.NumError;
            if (issue > settlement)
                return Errors.NumError;

            DateBasis b = DateBasis.GetBasis(basis);
            double f = b.DayDifference(settlement, issue);
            double t = b.DaysInYear(issue);
            if (f < 0 || t <= 0 || par <= 0 || rate <= 0)
                return Errors.NumError;
            return par*rate*f/t;
        }

        /// <summary>
        /// Counts days from the previous coupon date up to settlement under the chosen basis.
        /// </summary>
        public static object CoupDayBS(DateTime settlement, DateTime maturity,
            Frequency frequency, [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            DateBasis o = DateBasis.GetBasis(basis);
            var t = ActualActualBasis.CoupCd(settlement, maturity, frequency, true, false);
            return o.DayDifference(settlement, t);
        }

        private static double CoupDays(DateTime settlement, DateTime maturity, Frequency frequency,
            [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            // The int cast selects the int overload of GetBasis, which AccrIntM also uses.
            var dateBasis = DateBasis.GetBasis((int) basis);
            return dateBasis.CoupDays(settlement, maturity, new CouponType(frequency));
        }

        /// <summary>
        /// Counts days from settlement to the next coupon date under the chosen basis.
        /// </summary>
        public static object CoupDaysNc(DateTime settlement, DateTime maturity,
            Frequency frequency, [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            DateBasis o = DateBasis.GetBasis(basis);
            var t = ActualActualBasis.CoupCd(settlement, maturity, frequency, true, true);
            return o.DayDifference(t, settlement);
        }

        public static object CoupNCD(DateTime settlement, DateTime maturity, Frequency frequency,
            [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            // Only GetBasis is called with basis; the returned date comes from CoupCd and is the
            // same for every basis.
            DateBasis.GetBasis(basis);
            return ActualActualBasis.CoupCd(settlement, maturity, frequency, true, true);
        }

        /// <summary>
        /// Takes the whole months from settlement to maturity. It drops one month when settlement's
        /// day has reached the coupon day, then divides by the months per period. Example:
        /// settlement 2024-01-15, maturity 2025-06-30, int frequency 2: i = 17, d = 2024-01-31 and
        /// 15 &lt; 31, so the result is 1 + 17/6 = 3.
        /// </summary>
        public static object COUPNUM(DateTime settlement, DateTime maturity, Frequency frequency,
            [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            var d = maturity;
            var i = 12*(maturity.Year - settlement.Year) + maturity.Month - settlement.Month;
            d = d.AddMonths(-i);
            var endOfMonth = true;
            if (endOfMonth && maturity.Day == DateTime.DaysInMonth(maturity.Year, maturity.Month))
            {
                d = new DateTime(d.Year, d.Month, DateTime.DaysInMonth(d.Year, d.Month));
            }
            if (settlement.Day >= d.Day)
            {
                i--;
            }
            return 1 + i/(12/(int) frequency);
        }

        public static object CoupPCD(DateTime settlement, DateTime maturity,
            Frequency frequency, [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            DateBasis.GetBasis(basis);
            return ActualActualBasis.CoupCd(settlement, maturity, frequency, true, false);
        }

        /// <summary>
        /// Gives (redemption − price)/redemption scaled by the year length over the days to
        /// maturity. Example: price 97.5, redemption 100, 90 days, 360-day year gives 0.025 × 4 =
        /// 0.1.
        /// </summary>
        public static object Disc(DateTime settlement, DateTime maturity, double pr, double redemption,
            [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            DateBasis b = DateBasis.GetBasis( basis);
            double d = b.DaysInYear(settlement);
            var dayDifference = b.DayDifference(maturity, settlement);
            if (dayDifference <= 0 || d <= 0 || dayDifference <= 0 || redemption == 0)
                return Errors.NumError;
            return (redemption - pr)/redemption*(d/dayDifference);
        }

        /// <summary>
        /// integerPartSize is the number of digits in fraction, so the decimals are read as a
        /// numerator over 10^digits. Example: 1.02 with fraction 16 gives 0.02 × 100 = 2, then 2/16
        /// = 0.125, so the result is about 1.125.
        /// </summary>
        public static object DollarDe(double decimal_dollar, int fraction)
        {
            if (fraction <= 0)
                return Errors.NumError;
            int n = fraction;
            var integerPartSize = 0;
            while (n != 0)
            {
                n /= 10;
                integerPartSize += 1;
            }
            var integerPart = Math.Floor(decimal_dollar);
            var fractionalPart = decimal_dollar - integerPart;
            return integerPart + (fractionalPart*Math.Pow(10, integerPartSize))/fraction;
        }

        /// <summary>
        /// Reverses DollarDe: 1.125 with fraction 16 gives 0.125 × 16 = 2, then 2/100, so the
        /// result is 1.02.
        /// </summary>
        private static object DollarFr(double decimal_dollar, int fraction)
        {
            if (fraction <= 0)
                return Errors.NumError;
            int n = fraction;
            var integerPartSize = 0;
            while (n != 0)
            {
                n /= 10;
                integerPartSize += 1;
            }
            var integerPart = Math.Floor(decimal_dollar);
            var fractionalPart = decimal_dollar - integerPart;
            return integerPart + (fractionalPart*fraction)/Math.Pow(10, integerPartSize);
        }

        public static double Effect(double nominal_rate, double npery)
        {
            // npery is cut to a whole number of periods before compounding: 0.12 with npery 12.7
            // uses 12 periods and gives 1.01^12 − 1, about 0.1268.
            npery = (int) npery;
            return Math.Pow(1 + nominal_rate/npery, npery) - 1;
        }

        public static object IntRate(DateTime settlement, DateTime maturity,
            double investment, double redemption, [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            if (investment <= 0 || redemption <= 0)
                return Errors.NumError;
            DateBasis t = DateBasis.GetBasis(basis);
            var dayDifference = t.DayDifference(maturity, settlement);
            double u = t.DaysInYear(settlement);
            if (dayDifference <= 0 || u <= 0)
                return Errors.NumError;
            return (redemption - investment)/investment*(u/dayDifference);
        }

        /// <summary>
        /// Reverses Effect for a given number of periods: rate 0.1268 with nper 12 gives about
        /// 0.12.
        /// </summary>
        private static object Nominal(double rate, int nper)
        {
            if (rate < 0 || nper <= 0)
                return Errors.NumError;
            else
                return nper * (Math.Pow(1 + rate, 1/(double)nper) - 1);
        }

        public static double Pmt(double rate, double nper, double pv, [Optional(0.0)]double fv, [Optional(PaymentType.EndOfPeriod)] PaymentType type)
        {
            return LoanFunctions.Payment(rate, nper, pv, fv, type);
        }

        public static object PPmt(double rate, double per, double nper,
            double pv, [Optional(0.0)] double fv, [Optional(PaymentType.EndOfPeriod)] PaymentType type)
        {
            if (per < 1 || per >= nper + 1) //nper + 1, because per may be equal to nper as the upper limit
                return Errors.NumError;
            // The principal part of a payment is the whole payment less its interest part for
            // period per.
            return LoanFunctions.Payment(rate, nper, pv, fv, type) - LoanFunctions.InterestPayment(rate, per, nper, pv, fv, type);
        }

        /// <summary>
        /// Gives redemption less the discount for the fraction of a year up to maturity.
        /// </summary>
        public static object PriceDisc(DateTime settlement, DateTime maturity,
            double discount, double redemption, [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            DateBasis b = DateBasis.GetBasis(basis);
            double f = b.DayDifference(maturity, settlement);
            double g = b.DaysInYear(settlement);
            if (f <= 0 || g <= 0)
            {
                return Errors.NumError;
            }
            return redemption - discount*redemption*f/g;
        }

        public static object PriceMat(DateTime settlement,
            DateTime maturity, DateTime issue, double rate, double yld, [Optional(0)] int basis)
        {
            if (!DateBasis.IsValidBasis(basis))
                return Errors.NumError;
            DateBasis b = DateBasis.GetBasis(basis);
            // l, m and n are the days settlement→maturity, issue→maturity and issue→settlement.
            // Settlement on the issue date gives n = 0 and therefore NumError.
            double l = b.DayDifference(maturity, settlement);
            double m = b.DayDifference(maturity, issue);
            var n = b.DayDifference(settlement, issue);
            double o = b.DaysInYear(settlement);
            if (n <= 0 || o <= 0 || l <= 0 || m <= 0)
                return Errors.NumError;
            double p = 1 + l/o*yld;
            if (p == 0)
                return Errors.NumError;
            // The redemption plus interest from issue is discounted at yld over the remaining
            // term, then the interest accrued up to settlement is subtracted.
            return (100 + m/o*rate*100)/p - n/o*rate*100;
        }

        public static object Received(DateTime settlement, DateTime maturity,
            double investment, double discount, [Optional(0)] int basis)
        {
            if (!DateBasis.IsValidBasis(basis))
                return Errors.NumError;
            var b = DateBasis.GetBasis(basis);
            var c = b.DayDifference(maturity, settlement);
            var d = b.DaysInYear(settlement);
            if (c <= 0 || d <= 0)
                return Errors.NumError;
            // f is what is left after the discount for the term. A discount that brings it to
            // exactly zero returns NumError instead of dividing by zero.
            var f = 1 - discount*c/d;
            if (f == 0)
                return Errors.NumError;
            return investment/f;
        }

        private static object TBillEq(DateTime settlement, DateTime maturity, double discount)
        {
            // Both dates are measured from one origin, so c is the plain count of calendar days;
            // bills longer than 365 days return NumError.
            var a = (settlement - new DateTime(1900,1,1)).Days;
            var b = (maturity - new DateTime(1900,1,1)).Days;
            var c = b - a;
            if (a > b || discount < 0 || c > 365)
                return Errors.NumError;
            var d = 360 - discount*c;
            if (d == 0)
                return Errors.NumError;
            return (365*discount)/d;
        }

        private static object TBillPrice(DateTime settlement, DateTime maturity, double discount)
        {
            var sett = (settlement - new DateTime(1900, 1, 1)).Days;
            var b = (maturity - new DateTime(1900, 1, 1)).Days;
            var c = b - sett;
            if (sett > b || discount < 0 || c > 365)
                return Errors.NumError;
            // Price per 100 of face value. Example: 90 days at 0.09 gives 100 × (1 − 0.0225) =
            // 97.75.
            return 100*(1 - discount*c/360);
        }

        private static object TBillYield(DateTime settlement, DateTime maturity, double pr)
        {
            var a = (settlement - new DateTime(1900, 1, 1)).Days;
            var b = (maturity - new DateTime(1900, 1, 1)).Days;
            var c = b - a;
            // c must be positive here, so settlement on the maturity date is an error, while
            // TBillPrice accepts c = 0.
            if (pr <= 0 || c <= 0 || c > 365)
                return Errors.NumError;
            return ((100 - pr)/pr)*(360d/c);
        }

        public static object YieldMat(DateTime settlement, DateTime maturity, DateTime issue, double rate,
            double pr, [Optional(DateBasisType.Nasd30360)] DateBasisType basis)
        {
            if (rate < 0)
                return Errors.NumError;
            if (settlement >= maturity)
                return Errors.NumError;


            // Works in year fractions, not day counts. The yield is the growth from the price plus
            // accrued interest to redemption plus total interest, spread over the years from
            // settlement to maturity.
            var dateBasis = DateBasis.GetBasis(basis);
            double yearFracIssueMaturity = dateBasis.YearDifference(maturity, issue);
            double yearFracIssueSettlement = dateBasis.YearDifference(settlement, issue);
            double yearFracSettlementMaturity = dateBasis.YearDifference(maturity, settlement);

            double o = 1 + yearFracIssueMaturity*rate;
            o /= pr/100 + yearFracIssueSettlement*rate;
            o -= 1;
            o /= yearFracSettlementMaturity;
            return o;
        }

    }
}
