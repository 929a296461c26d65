/*
 * Poisson distribution with a non-negative Mean over x from 0 to Int32.MaxValue. Point
 * probabilities use Mean^x * e^-Mean / x!, and the cumulative probability uses the regularized
 * upper gamma function.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    using System;

    internal class PoissonDistribution : IntegerDistribution
    {
        public PoissonDistribution(double mean)
        {
            this.Mean = mean;
        }
        public double Mean
        {
            get
            {
                return this._mean;
            }

            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                this._mean = value;
            }
        }
        public override double Probability(int x)
        {
            if ((x < 0) || (x == Int32.MaxValue))
                return 0;

            double calcul = Math.Pow(this.Mean, x) / Statistician.FactorialDouble(x) * Math.Exp(-this.Mean);
            return calcul;
        }

        /// <summary>
        /// P(X &lt;= x) equals Q(x + 1, Mean); for Mean = 2 and x = 0 this is e^-2, about 0.135.
        /// The Int32.MaxValue case returns early because x + 1 would overflow int.
        /// </summary>
        public override double CumulativeProbability(int x)
        {
            if (x < 0)
                return 0;

            if (x == Int32.MaxValue)
                return 1;

            double result = Statistician.regularizedGammaQ(x + 1, this._mean, 1e-12, Int32.MaxValue);
            return result;
        }

        protected override int DomainLowerBound(double p)
        {
            return 0;
        }

        protected override int DomainUpperBound(double p)
        {
            return Int32.MaxValue;
        }

        private double _mean;
    }
}
