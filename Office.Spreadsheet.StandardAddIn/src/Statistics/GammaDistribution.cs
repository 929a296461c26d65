/*
 * Gamma distribution with shape Alpha and scale Beta, both fixed at construction. The density is
 * computed in log space, and the cumulative probability comes from
 * Statistician.RegularizedGammaP(Alpha, x / Beta). The inverse uses the base class root search,
 * except at probability 0 and 1.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    using System;

    internal sealed class GammaDistribution : ContinuousDistribution
    {
        public GammaDistribution(double alpha, double beta)
        {
            // The check uses "and", so it passes only when both parameters are positive.
            if (!IsValidParameters(alpha, beta))
            {
                throw new ArgumentOutOfRangeException("alpha or beta");
            }

            Alpha = alpha;
            Beta = beta;
        }

        #region Properties
        public double Alpha { get; private set;}

        public double Beta { get; private set;}

        /// <summary>
        /// Evaluates x^(Alpha-1) * e^(-x/Beta) / (Beta^Alpha * Gamma(Alpha)). For Alpha = 1, Beta =
        /// 2 and x = 2 this is 0.5 * e^-1, about 0.184.
        /// </summary>
        public double Probability(double x)
        {
            if (x == 0)
            {
                return 0;
            }

            return Math.Exp(Math.Log(Math.Pow(x, Alpha - 1)) + Math.Log(Math.Pow(1 / Beta, Alpha)) - (1 / Beta) * x - Statistician.LogGamma(Alpha));
        }
        #endregion

        public override double CumulativeProbability(double x)
        {
            if (x <= 0)
            {
                return 0;
            }

            return Statistician.RegularizedGammaP(Alpha, (x / Beta));
        }

        /// <summary>
        /// Probability 0 maps to 0 and probability 1 to positive infinity, without calling the
        /// solver.
        /// </summary>
        public override double InverseCumulativeProbability(double probability)
        {
            if (probability == 0)
            {
                return 0;
            }

            if (probability == 1)
            {
                return Double.PositiveInfinity;
            }

            return base.InverseCumulativeProbability(probability);
        }

        /// <summary>
        /// Alpha * Beta is the distribution's mean. Below probability 0.5 the window values come
        /// from the mean and half of it; otherwise they come from the mean and Double.MaxValue.
        /// Double.MinValue is the most negative double, and F is 0 for every x &lt;= 0.
        /// </summary>
        protected override SolverParameters GetSolverParameters(double probability)
        {
            return new SolverParameters(
                Double.MinValue,
                probability < 0.5 ? this.Alpha * this.Beta : Double.MaxValue,
                probability < 0.5 ? this.Alpha * this.Beta / 2 : this.Alpha * this.Beta);
        }

        internal static bool IsValidParameters(double alpha, double beta)
        {
            return ((alpha > 0.0) && (beta > 0.0));
        }
    }
}
