/*
 * Normal distribution with an unrestricted Mean and a positive StandardDeviation; the
 * parameterless constructor gives the standard normal (0, 1). The CDF is built from the error
 * function and the density is evaluated directly. The inverse returns infinities at 0 and 1 and
 * otherwise defers to the base class, using the values from GetSolverParameters.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics {
    using System;

    internal class NormalDistribution : ContinuousDistribution {
        public NormalDistribution()
            : this(0, 1) { }
        public NormalDistribution(double mean, double sd) {
            Mean = mean;
            StandardDeviation = sd;
        }

        private double _mean;
        public double Mean {
            get { return _mean; }
            set { _mean = value; }
        }
        private double _standardDeviation=1;
        public double StandardDeviation {
            get { return _standardDeviation; }
            set {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");
                _standardDeviation = value; }
        }

        public override double CumulativeProbability(double x) {
            // Scales x to (x-mean)/(sd*sqrt 2) for the error function; at x = Mean the argument is
            // 0, giving 0.5.
            return 0.5 * (1 + Statistician.ErrorFunction(
                (x - _mean) / (_standardDeviation * Math.Sqrt(2))));
        }
        public override double InverseCumulativeProbability(double p) {
            if (p == 0)
                return double.NegativeInfinity;
            if (p == 1)
                return double.PositiveInfinity;
            return base.InverseCumulativeProbability(p);
        }

        protected override SolverParameters GetSolverParameters(double probability) {
            // Values split at the mean by tail. Below 0.5 the range ends at Mean and the third
            // value is one deviation below it; above 0.5 the range starts at Mean and the third
            // value is one deviation above it; exactly 0.5 uses Mean itself.
            return new SolverParameters(
                probability < 0.5 ? double.MinValue : Mean,
                probability < 0.5 ? Mean : double.MaxValue,
                probability < 0.5 ? Mean - StandardDeviation
                    : probability > 0.5 ? Mean + StandardDeviation 
                    : Mean
            );
        }

        /// <returns>The probability of a random variable at x.</returns>
        public double Probability(double X) {
            double SqrtTwoPi = Math.Sqrt(6.283185307179586);
            double ak2 = SqrtTwoPi * StandardDeviation;
            double f = StandardDeviation * StandardDeviation;
            // At X = Mean the exponent is 0, so the density is 1/(sqrt(2π)·sd), about 0.399 for sd
            // 1.
            return Math.Exp(-(X - Mean) * (X - Mean) / (2 * f)) / ak2;
        }
    }
}
