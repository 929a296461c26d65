/*
 * Base class for probability distributions. Subclasses supply the cumulative probability F(x), and
 * the shared helpers require that a probability lie in the closed range 0 to 1.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    using System;

    internal abstract class Distribution
    {
        public static bool IsValidProbabilty(double probability)
        {
            return probability >= 0 && probability <= 1;
        }

        public abstract double CumulativeProbability(double x);

        /// <summary>
        /// Returns F(x2) - F(x1), the probability mass in (x1, x2]. The result is negative when x1
        /// &gt; x2.
        /// </summary>
        public double CumulativeProbability(double x1, double x2)
        {
            return this.CumulativeProbability(x2) - this.CumulativeProbability(x1);
        }

        protected static void CheckValidProperty(double probability)
        {
            if (!IsValidProbabilty(probability))
                throw new ArgumentOutOfRangeException("probability");
        }
    }
}
