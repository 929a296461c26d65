namespace Office.Spreadsheet.StandardAddIn.Statistics {
    using System;

    /// <summary>
    /// F distribution with numerator and denominator degrees of freedom.
    /// </summary>
    internal class FDistribution : ContinuousDistribution {
        public FDistribution(double numeratorDegreesOfFreedom, double denominatorDegreesOfFreedom) {
            if (numeratorDegreesOfFreedom <= 0 || denominatorDegreesOfFreedom <= 0)
                throw new ArgumentOutOfRangeException("degrees of freedom");
            NumeratorDegreesOfFreedom = numeratorDegreesOfFreedom;
            DenominatorDegreesOfFreedom = denominatorDegreesOfFreedom;
        }

        public double NumeratorDegreesOfFreedom { get; private set; }

        public double DenominatorDegreesOfFreedom { get; private set; }

        /// <summary>
        /// I_(d1 x / (d1 x + d2))(d1 / 2, d2 / 2); no mass at or below zero.
        /// </summary>
        public override double CumulativeProbability(double x) {
            if (x <= 0)
                return 0;
            double d1 = NumeratorDegreesOfFreedom;
            double d2 = DenominatorDegreesOfFreedom;
            return Statistician.RegularizedBeta(d1 * x / (d1 * x + d2), 0.5 * d1, 0.5 * d2);
        }

        public override double InverseCumulativeProbability(double probability) {
            if (probability == 0)
                return 0;
            if (probability == 1)
                return double.PositiveInfinity;
            return base.InverseCumulativeProbability(probability);
        }

        /// <summary>
        /// Searches upward from zero, starting at the mean d2 / (d2 - 2), or at 1 when d2 is 2 or
        /// less and the mean does not exist.
        /// </summary>
        protected override SolverParameters GetSolverParameters(double probability) {
            double d2 = DenominatorDegreesOfFreedom;
            return new SolverParameters(0, double.MaxValue, d2 > 2 ? d2 / (d2 - 2) : 1);
        }
    }
}
