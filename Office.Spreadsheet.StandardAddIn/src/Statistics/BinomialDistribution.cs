/*
 * Binomial distribution over the outcomes 0 to TrialCount. The setters reject a negative trial
 * count and pass the success probability through CheckValidProperty. CumulativeProbability uses
 * the regularized beta function rather than summing terms, and Probability multiplies the binomial
 * coefficient by the success and failure powers. The inverse handles 0 and 1 itself before
 * deferring to the base class, and the domain overrides report -1 and TrialCount.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics {
    using System;

    internal class BinomialDistribution : IntegerDistribution {



        private int _trialCount;
        public int TrialCount {
            get { return _trialCount; }
            set {
                if (!IsValidTrialCount(value))
                    throw new ArgumentOutOfRangeException("value");
                _trialCount = value;
            }
        }
        public static bool IsValidTrialCount(int value) {
            return value >= 0;
        }


        private double _probabilityOfSuccess;
        public double ProbabilityOfSuccess {
            get { return _probabilityOfSuccess; }
            set {
                CheckValidProperty(value);
                _probabilityOfSuccess = value;
            }
        }
        public BinomialDistribution(int trials, double probabilityOfSuccess) {
            TrialCount = trials;
            ProbabilityOfSuccess = probabilityOfSuccess;
        }

        /// <summary>
        /// One below the smallest outcome 0, where the cumulative probability is still 0.
        /// </summary>
        protected override int DomainLowerBound(double p) {
            return -1;
        }

        protected override int DomainUpperBound(double p) {
            return TrialCount;
        }

        public override double CumulativeProbability(int x) {
            if (x < 0)
                return 0;
            // At or above TrialCount every outcome is covered. Returning 1 here also keeps the
            // beta call from getting a second shape of TrialCount - x = 0.
            if (x >= TrialCount)
                return 1;
            return 1 - Statistician.RegularizedBeta(
                ProbabilityOfSuccess, x + 1, TrialCount - x
            );
        }

        public override double Probability(int x) {

            // Outside 0..TrialCount the mass is 0, returned without evaluating the coefficient or
            // the powers.
            if (x<0 || x>TrialCount)
                return 0;
            return Statistician.BinomialCoefficientDouble(TrialCount, x)
                  * Math.Pow(ProbabilityOfSuccess, x)
                  * Math.Pow(1 - ProbabilityOfSuccess, TrialCount - x);

        }

        public override int InverseCumulativeProbability(double probability) {

            // Probability 0 maps to -1, the domain's lower bound, and 1 maps to int.MaxValue, so
            // the base search only sees values strictly between them.
            if (probability == 0)
                return -1;
            if (probability == 1)
                return int.MaxValue;

            return base.InverseCumulativeProbability(probability);
        }
    }


}
