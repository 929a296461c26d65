/*
 * Student t distribution with positive degrees of freedom. CumulativeProbability gets the
 * two-tailed mass beyond |x| from the regularized beta function and halves it to one tail. The
 * inverse returns infinities at 0 and 1, and otherwise defers to the base class with solver values
 * spanning all doubles and starting at 0.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics {
    using System;

    internal class TDistribution : ContinuousDistribution {
        public TDistribution(double degreesOfFreedom) { 
            DegreesOfFreedom = degreesOfFreedom;
        }
        private double _degreesOfFreedom;
        public double DegreesOfFreedom {
            get { return _degreesOfFreedom; }
            set {
                if (value <= 0) throw new ArgumentOutOfRangeException("value");
                _degreesOfFreedom = value;
            }
        }

        public override double CumulativeProbability(double x) {
            // By symmetry x = 0 is the median, so 0.5 is returned directly.
            if (x == 0)
                return 0.5;
            double probability =
                Statistician.RegularizedBeta(
                    DegreesOfFreedom / (DegreesOfFreedom + x * x),
                    0.5 * DegreesOfFreedom, 0.5);
            // Negative x keeps the lower half and positive x takes its complement, e.g. a beta
            // value of 0.1 gives 0.05 below zero and 0.95 above.
            if (x < 0)
                return 0.5 * probability;
            return 1 - 0.5 * probability;
        }
        public override double InverseCumulativeProbability(double probability) {
            if (probability == 0)
                return double.NegativeInfinity;
            if (probability == 1)
                return double.PositiveInfinity;
            double result=  base.InverseCumulativeProbability(probability);
            return result;
        }


        protected override SolverParameters GetSolverParameters(double probability) {
            return new SolverParameters(double.MinValue, double.MaxValue, 0);
        }
    }
}
