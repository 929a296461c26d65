namespace Office.Spreadsheet.StandardAddIn.Statistics {
    using System;

    /// <summary>
    /// Beta distribution on [0, 1] with shape parameters Alpha and Beta.
    /// </summary>
    internal class BetaDistribution : ContinuousDistribution {
        public BetaDistribution(double alpha, double beta) {
            if (alpha <= 0 || beta <= 0)
                throw new ArgumentOutOfRangeException("alpha or beta");
            Alpha = alpha;
            Beta = beta;
        }

        public double Alpha { get; private set; }

        public double Beta { get; private set; }

        /// <summary>
        /// The regularized incomplete beta function I_x(alpha, beta); 0 below the interval and 1
        /// above it.
        /// </summary>
        public override double CumulativeProbability(double x) {
            if (x <= 0)
                return 0;
            if (x >= 1)
                return 1;
            return Statistician.RegularizedBeta(x, Alpha, Beta);
        }

        public override double InverseCumulativeProbability(double probability) {
            if (probability == 0)
                return 0;
            if (probability == 1)
                return 1;
            return base.InverseCumulativeProbability(probability);
        }

        /// <summary>
        /// The root lies in [0, 1]; the search starts at the middle.
        /// </summary>
        protected override SolverParameters GetSolverParameters(double probability) {
            return new SolverParameters(0, 1, 0.5);
        }
    }
}
