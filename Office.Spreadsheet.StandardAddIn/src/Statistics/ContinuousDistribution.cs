/*
 * Finds the x whose cumulative probability equals a target probability by searching for a root of
 * CumulativeProbability(x) - probability. Subclasses supply the window and the starting point
 * through GetSolverParameters. SolverUtils.bracket widens an interval around the start, doubling
 * its step from 1e-4, until the function changes sign. The Brent solver then narrows that interval
 * to an absolute accuracy of 1e-9.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    using System;

    internal abstract class ContinuousDistribution : Distribution
    {
        public virtual double InverseCumulativeProbability(double probability)
        {
            Distribution.CheckValidProperty(probability);

            DoubleFunction fn = x => this.CumulativeProbability(x) - probability;

            double lowerBound = this.GetSolverParameters(probability).LowerValue;
            double upperBound = this.GetSolverParameters(probability).UpperValue;
            double initialPoint = this.GetSolverParameters(probability).InitialValue;
            double[] brackets;
            try
            {
                brackets = SolverUtils.bracket(fn, initialPoint, lowerBound, upperBound);
            }
            catch (ConvergenceException)
            {
                // When no sign change is found, a window endpoint or the start point that is
                // already within 1e-6 of the target is accepted; otherwise MathException is
                // thrown.
                if (Math.Abs(fn(lowerBound)) < 1e-6)
                {
                    return lowerBound;
                }

                if (Math.Abs(fn(upperBound)) < 1e-6)
                {
                    return upperBound;
                }

                if (Math.Abs(fn(initialPoint)) < 1e-6)
                {
                    return initialPoint;
                }

                throw new MathException();
            }

            double result = SolverUtils.Solve(fn, brackets[0], brackets[1], 1e-9);

            return result;
        }

        protected abstract SolverParameters GetSolverParameters(double probability);
    }
}
