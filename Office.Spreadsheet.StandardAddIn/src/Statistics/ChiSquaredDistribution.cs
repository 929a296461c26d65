namespace Office.Spreadsheet.StandardAddIn.Statistics {
    /// <summary>
    /// A chi-squared distribution.
    /// </summary>
    internal class ChiSquaredDistribution : ContinuousDistribution {

        /// <summary>
        /// ChiSquaredDistribution constructor.
        /// </summary>
        /// <param name="degreesOfFreedom">distribution parameter</param>
        public ChiSquaredDistribution(double degreesOfFreedom) {
            // A chi-squared distribution with k degrees of freedom is a gamma distribution with
            // shape k/2 and scale 2, so DegreesOfFreedom recovers k from the shape.
            Gamma = new GammaDistribution(degreesOfFreedom / 2.0, 2.0);
        }

        GammaDistribution _gamma;

        /// <summary>
        /// Parameter defining the degrees of freedom.
        /// </summary>
        public double DegreesOfFreedom {
            get { return Gamma.Alpha * 2.0; }
        }

        GammaDistribution Gamma {
            get { return _gamma; }
            set { _gamma = value; }
        }

        /// <summary>
        /// Calculates the probability that a random variable from this Chi-Squared
        /// distribution will be less than or equal to some value.
        /// </summary>
        /// <param name="x">the point up to which the distribution's PDF
        /// should be integrated</param>
        /// <returns>The integral of the PDF over the interval [-Inf,x]</returns>
        public override double CumulativeProbability(double x) {
            return Gamma.CumulativeProbability(x);
        }

        public override double InverseCumulativeProbability(double p) {

            // The ends of the probability range are answered directly, since the solver cannot
            // reach 0 or infinity.
            if (p == 0.0)
                return 0.0;

            if (p == 1.0)
                return double.PositiveInfinity;

            return base.InverseCumulativeProbability(p);

        }

        protected override SolverParameters GetSolverParameters(double probability) {
            // The lower bound is far negative, and the upper bound and starting point depend on
            // which half of the range p lies in.
            return new SolverParameters(double.MinValue * Gamma.Beta, DomainUpperBound(probability), InitialDomain(probability));
        }

        /// <summary>
        /// For p below 0.5 the root is bounded above by the degrees of freedom, roughly near the
        /// median; otherwise the search is left open upward.
        /// </summary>
        protected double DomainUpperBound(double p) {
            if (p < 0.5)
                return DegreesOfFreedom;
            else
                return double.MaxValue;
        }

        protected double InitialDomain(double p) {
            if (p < 0.5)
                return DegreesOfFreedom * 0.5;
            else
                return DegreesOfFreedom;
        }

    }

}
