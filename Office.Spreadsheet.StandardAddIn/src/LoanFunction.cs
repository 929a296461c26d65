/*
 * Implements time-value-of-money formulas on two factors: a growth factor from
 * MathHelper.XPlus1PowerY, and an annuity factor, XPlus1PowerYMinus1 divided by rate. Payment,
 * FutureValue and PresentValue each solve one term of the balance pv*growth +
 * pmt*(1+rate*type)*annuity + fv = 0. Because (int)type is 0 at end of period and 1 at start,
 * start-of-period payments are scaled by 1+rate, e.g. 1.05 at 5%. InterestPayment finds the fixed
 * payment first and then the interest within one period, and Rate solves FutureValue numerically
 * for the rate.
 */
namespace Office.Spreadsheet.StandardAddIn {
    using System;
    using Office.Spreadsheet.Extensibility;

    public enum PaymentType {
        EndOfPeriod,
        StartOfPeriod
    }

    public static class LoanFunctions {

        public static double PresentValueInterestFactor(
            double rate, double periodCount) {
            return MathHelper.XPlus1PowerY(rate, periodCount);
        }
        public static double FutureValueInterestFactorsAnnuity(
            double rate, double periodCount) {
            // Dividing by a zero rate is avoided by taking the annuity factor as periodCount
            // itself, so 12 periods give 12.
            if (rate == 0)
                return periodCount;
            return MathHelper.XPlus1PowerYMinus1(rate, periodCount) / rate;
        }
        public static double Payment(double rate, double periodCount,
            double presentValue, double futureValue, PaymentType type) {
            return (
                    -presentValue * PresentValueInterestFactor(rate, periodCount)
                        - futureValue
                ) / (
                    (1 + rate * (int)type)
                    * FutureValueInterestFactorsAnnuity(rate, periodCount)
                );

        }


        #region PaymentBreakdown
        public static double InterestPart(
            double rate, double periodCount,
            double presentValue, double payment, 
            PaymentType type) {
            double interest = -(
                    presentValue * MathHelper.XPlus1PowerY(rate, periodCount) * rate
                        +
                    payment * (1 + rate * (int)type) * MathHelper.XPlus1PowerYMinus1(rate, periodCount)
                );
            // Start-of-period interest is divided by 1+rate. A periodCount of 0, which
            // InterestPayment passes for period 1, gives 0 because the first such payment is made
            // before any interest accrues.
            if (type == PaymentType.StartOfPeriod)
                interest = periodCount == 0 ? 0 : interest / (1 + rate);
            return interest;
        }

        public static double InterestPayment(
            double rate, double periodCount, double periodCount2,
            double presentValue, double futureValue, PaymentType type) {
            // periodCount2 is the total term used to find the fixed payment. periodCount is the
            // period whose interest is wanted, so the balance passed on is the one after
            // periodCount-1 periods.
            double payment = Payment(
                rate, periodCount2, presentValue, futureValue, type);
            return InterestPart(
                rate, periodCount - 1,
                presentValue, payment, type);
        }
        #endregion

        #region All primary functions
        internal static double FutureValue(double rate, double periodCount,
            double payment, double presentValue, PaymentType type) {
            double ifactor = PresentValueInterestFactor(rate, periodCount);
            double paymentFactor = FutureValueInterestFactorsAnnuity(rate, periodCount);
            double returnValue = -(
                   presentValue * ifactor
                        + payment * (1 + rate * (int)type) * paymentFactor
                );
            return returnValue;
        }
        internal static double PresentValue(double rate, double nper,
            double pmt, double fv, PaymentType type) {
            double ifactor = PresentValueInterestFactor(rate, nper);
            double paymentFactor = FutureValueInterestFactorsAnnuity(rate, nper);
            // Double division by zero would silently give an infinity or NaN, so a zero growth
            // factor is reported as an exception instead.
            if (ifactor == 0)
                throw new DivideByZeroException();
            double returnValue = (-fv -
                    pmt * (1 + rate * (int)type) * paymentFactor
                ) / ifactor;
            return returnValue;
        }
        /// <summary>
        /// Solves FutureValue(rate) = futureValue for the rate, in a bracket widened from guess
        /// over rates from -1 up.
        /// </summary>
        internal static double Rate(double periodCount, double payment,
             double presentValue, double futureValue, PaymentType type, double guess) {
            // The root of this function is the rate at which FutureValue equals the target
            // futureValue.
            Statistics.BrentSolver bs = new Statistics.BrentSolver(
                x => FutureValue(x, periodCount, payment, presentValue, type) - futureValue
            );
            // The two returned ends become the solver's interval, and guess is passed again as its
            // starting point.
            double[] bracket = Statistics.SolverUtils.bracket(bs.f, guess, -1, double.MaxValue);
            return bs.Solve(bracket[0], bracket[1],guess);
            

        }
        #endregion


    }
}
