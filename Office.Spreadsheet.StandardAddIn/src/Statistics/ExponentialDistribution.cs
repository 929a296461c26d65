/*
 * Exponential distribution parameterized by Mean, which the setter requires to be positive. The
 * cumulative probability, density and inverse each compute directly from Mean. GetSolverParameters
 * supplies three values, the third lying between the first two, chosen by whether the probability
 * is below 0.5.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics {
    using System;

    internal class ExponentialDistribution : ContinuousDistribution {
        public ExponentialDistribution(double mean) { 
            Mean = mean;
        }

        private double _mean;
        public double Mean {
            get { return _mean; }
            set { 
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");
                _mean = value; }
        }
        public override double CumulativeProbability(double x) {
            if (x <= 0)
                return 0;
            return 1 - Math.Exp(-x * Mean);
        }
        public double Probability(double x) {

            // Negative x throws here, whereas CumulativeProbability returns 0 for it.
            if (x<0)
                throw new ArgumentOutOfRangeException("x");


            return Mean * Math.Exp(-Mean * x);
        }


        /// <summary>
        /// Probability 1 maps to infinity; this inverse divides by Mean, matching the CDF's use of it
        /// as a rate.
        /// </summary>
        public override double InverseCumulativeProbability(double probability) {
            CheckValidProperty(probability);
            if (probability == 1)
                return double.PositiveInfinity;
            // Example: Mean 2 and probability 0.5 give ln 2 / 2, about 0.347.
            return -Math.Log(1 - probability) / Mean;
        }

        protected override SolverParameters GetSolverParameters(double probability) {
            // Below 0.5 the values are 0, Mean and Mean/2; otherwise they are 0, double.MaxValue
            // and Mean.
            return new SolverParameters(0, 
                probability < 0.5 ? Mean : double.MaxValue,
                probability < 0.5 ? Mean / 2
                    : Mean
            );
        }
    }
}
