using System;

namespace Office.Spreadsheet.StandardAddIn.Statistics {

    /// <summary>
    /// The Weibull distribution.
    /// </summary>
    internal class WeibullDistribution : ContinuousDistribution {

        /// <summary>
        /// Weibull distribution constructor.
        /// </summary>
        /// <param name="alpha">distribution shape parameter</param>
        /// <param name="beta">distribution scale parameter</param>
        public WeibullDistribution(double alpha, double beta) {
            Alpha = alpha;
            Beta = beta;
        }

        /// <summary>
        /// Shape parameter
        /// </summary>
        public double Alpha { get; set; }

        /// <summary>
        /// Scale parameter
        /// </summary>
        public double Beta { get; set; }

        protected override SolverParameters GetSolverParameters(double probability) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Probability density function.
        /// </summary>
        /// <param name="x">x value</param>
        /// <returns>probability density at x</returns>
        public double Probability(double x) {
            if (x < 0.0)
                throw new ArgumentOutOfRangeException("x");

            // The density is alpha/beta^alpha * x^(alpha-1) * exp(-(x/beta)^alpha). At x = 0 with
            // alpha < 1 the power term is infinite.
            return Alpha / Math.Pow(Beta, Alpha) * Math.Pow(x, Alpha - 1.0) * Math.Exp(-Math.Pow(x / Beta, Alpha));
        }

        /// <summary>
        /// Cumulative distribution function.
        /// </summary>
        /// <param name="x">x value</param>
        /// <returns>probability less than or equal to x</returns>
        public override double CumulativeProbability(double x) {
            if (x < 0.0)
                throw new ArgumentOutOfRangeException("x");

            // The distribution function is F(x) = 1 - exp(-(x/beta)^alpha); for example, x = beta
            // gives 1 - e^-1, about 0.632.
            return 1.0 - Math.Exp(-Math.Pow(x / Beta, Alpha));
        }

    }

}
