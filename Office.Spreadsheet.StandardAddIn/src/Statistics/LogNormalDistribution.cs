/*
 * Log-normal distribution built on a NormalDistribution of the logarithm. Probabilities are taken
 * at ln x and quantiles are exponentiated, so mean and standardDeviation describe ln X rather than
 * X.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    using System;

    internal class LogNormalDistribution : ContinuousDistribution
    {
        private readonly NormalDistribution normal;

        public LogNormalDistribution(double mean, double standardDeviation)
        {
            this.normal = new NormalDistribution(mean, standardDeviation);
        }

        public double Mean { get; set; }

        public override double CumulativeProbability(double x)
        {
            if (x < 0)
            {
                throw new ArgumentOutOfRangeException("x");
            }

            return this.normal.CumulativeProbability(Math.Log(x));
        }

        public override double InverseCumulativeProbability(double probability)
        {
            return Math.Exp(this.normal.InverseCumulativeProbability(probability));
        }
        /// <summary>
        /// This is not reached through InverseCumulativeProbability, which is overridden above and
        /// skips the root search.
        /// </summary>
        protected override SolverParameters GetSolverParameters(double probability)
        {
            throw new NotSupportedException();
        }
    }
}
