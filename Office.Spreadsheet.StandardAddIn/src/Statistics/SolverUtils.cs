using System;
using System.Linq;

namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    /// <summary>
    /// Root bracketing and solving, with Brent's method as the default solver.
    /// </summary>
    class SolverUtils
    {
        #region Methods
        /// <summary>
        /// This method attempts to find two x values which bracket a given
        /// function.  An initial value is given to start the
        /// search.  Brackets are found when the product of the function
        /// values of the two x points is non-positive.
        /// </summary>
        /// <param name="function">The function</param>
        /// <param name="initial">An initial value for bracket search. If
        /// solving for zeros, this should be close, but not equal,
        /// to a zero</param>
        /// <param name="lowerBound">The low end of the valid domain of the
        /// function</param>
        /// <param name="upperBound">The high end of the valid domain of the
        /// function</param>
        /// <returns>A two element array, containing the arguments to the
        /// function bracketing its zero</returns>
        /// <exception cref="ConvergenceException">When function
        /// values do not bracket the zero</exception>
        public static double[] bracket(DoubleFunction function,
            double initial, double lowerBound, double upperBound)
        {
            return bracket(function, initial, lowerBound, upperBound, int.MaxValue);
        }

        /// <summary>
        /// This method attempts to find two x values which bracket a given
        /// function.  An initial value is given to start the
        /// search.  Brackets are found when the product of the function
        /// values of the two x points is non-positive.
        /// </summary>
        /// <param name="function">The function</param>
        /// <param name="initial">An initial value for bracket search. If
        /// solving for zeros, this should be close, but not equal,
        /// to a zero</param>
        /// <param name="lowerBound">The low end of the valid domain of the
        /// function</param>
        /// <param name="upperBound">The high end of the valid domain of the
        /// function</param>
        /// <param name="maximumIterations">The number of iterations to search for each result</param>
        /// <returns>A two element array, containing the arguments to the
        /// function bracketing its zero</returns>
        /// <exception cref="ConvergenceException">When function
        /// values do not bracket the zero</exception>
        public static double[] bracket(DoubleFunction function,
            double initial, double lowerBound, double upperBound, int maximumIterations)
        {
            if (function == null)
            {
                throw new ArgumentOutOfRangeException("function is null.");
            }

            if (maximumIterations <= 0)
            {
                throw new ArgumentOutOfRangeException("bad value for maximumIterations: " +
                    maximumIterations);
            }

            if (initial < lowerBound || initial > upperBound
                || lowerBound >= upperBound)
            {
                throw new ArgumentOutOfRangeException("Invalid endpoint parameters:  lowerBound=" +
                    lowerBound + " initial=" + initial +
                    " upperBound=" + upperBound);
            }

            // Both ends start at the initial point and move outward, with the step doubling from
            // 1e-4: 1e-4, 2e-4, 4e-4 and so on.
            double a = initial;
            double b = initial;
            double fa;
            double fb;
            int ii = 0;
            double step = 1e-4;

            do
            {
                // Each end is clamped to its bound; the loop stops once both bounds are reached
                // without a sign change.
                a = Math.Max(a - step, lowerBound);
                b = Math.Min(b + step, upperBound);
                fa = function(a);
                fb = function(b);
                ++ii;
                step *= 2;
            } while ((fa * fb > 0.0) && (ii < maximumIterations) &&
                (a > lowerBound || b < upperBound));

            // A zero at either end makes the product zero, which counts as a bracket.
            if (fa * fb > 0.0)
            {
                throw new ConvergenceException();
            }

            return new double[] { a, b };
        }

        /// <summary>
        /// Solve for a zero in the given interval.  A solver may require that
        /// the interval brackets a single zero root.
        /// </summary>
        /// <param name="f">The function to solve.</param>
        /// <param name="x0">The lower bound for the interval.</param>
        /// <param name="x1">The upper bound for the interval.</param>
        /// <returns>A value where the function is zero.</returns>
        public static double Solve(DoubleFunction f, double x0, double x1)
        {
            return newDefaultSolver(f).Solve(x0, x1);
        }

        private static Solver newDefaultSolver(DoubleFunction f)
        {
            return newBrentSolver(f);
        }

        private static Solver newBrentSolver(DoubleFunction f)
        {
            return new BrentSolver(f);
        }

        /// <summary>
        /// Solve for a zero in the given interval with the given accuracy.
        /// </summary>
        /// <param name="f">The function to solve.</param>
        /// <param name="x0">the lower bound for the interval. </param>
        /// <param name="x1">the upper bound for the interval.</param>
        /// <param name="absoluteAccuracy">The largest value x for which f(x) is considered
        /// to be equal to 0.</param>
        /// <returns>A value where the function is zero.</returns>
        public static double Solve(DoubleFunction f, double x0, double x1, double absoluteAccuracy)
        {
            Solver us = newDefaultSolver(f);
            // Accuracy is set before solving so this solve uses it.
            us.AbsoluteAccuracy = absoluteAccuracy;
            return us.Solve(x0, x1);
        }
        #endregion
    }
}
