/*
 * Hypergeometric distribution: the chance of x successes in a sample of SampleSize drawn without
 * replacement from PopulationSize items, of which NumberOfSuccesses are successes. Each point
 * probability is a ratio of binomial coefficients computed in log space. The cumulative methods
 * add point probabilities one by one across the feasible range of x returned by getDomain. The
 * setters reject negative counts and a non-positive population, and the constructor also requires
 * that neither count exceed the population.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    using System;

    internal class HyperGeometricDistribution : IntegerDistribution
    {
        /// <summary>
        /// The cross checks run before any setter. PopulationSize is assigned first, so a
        /// non-positive population is reported before a negative sample or success count.
        /// </summary>
        public HyperGeometricDistribution(int populationSize, int numberOfSuccesses, int sampleSize)
        {
            if (numberOfSuccesses > populationSize)
                throw new ArgumentOutOfRangeException("Number of success must be less or equal to population size");

            if (sampleSize > populationSize)
                throw new ArgumentOutOfRangeException("Sample must be less than or equal to population size");

            this.PopulationSize = populationSize;
            this.SampleSize = sampleSize;
            this.NumberOfSuccesses = numberOfSuccesses;
        }
        
        public int NumberOfSuccesses
        {
            get
            {
                return this._numberOfSuccesses;
            }

            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                this._numberOfSuccesses = value;
            }
        }

        public int PopulationSize
        {
            get
            {
                return this._populationSize;
            }

            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");

                this._populationSize = value;
            }
        }

        public int SampleSize
        {
            get
            {
                return this._sampleSize;
            }

            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");

                this._sampleSize = value;
            }
        }


        /// <summary>
        /// Returns 0 below the lowest feasible x and 1 from the highest feasible x upward.
        /// Otherwise it sums point probabilities from the lowest feasible x up to x inclusive.
        /// </summary>
        public override double CumulativeProbability(int x)
        {
            int populationSize = this.PopulationSize;
            int numberOfSuccesses = this.NumberOfSuccesses;
            int sampleSize = this.SampleSize;
            int[] domain = getDomain(populationSize, numberOfSuccesses, sampleSize);
            if (x < domain[0])
                return 0.0;

            if (x >= domain[1])
                return 1;

            return innerCumulativeProbability(domain[0], x, 1, populationSize, numberOfSuccesses, sampleSize);
        }

        /// <summary>
        /// Returns the range as {lowest, highest}. For n = 10, m = 7 and k = 6 the range is 3..6,
        /// because only 3 failures exist and a sample of 6 must therefore hold at least 3
        /// successes.
        /// </summary>
        private static int[] getDomain(int n, int m, int k)
        {
            return new[]
                       {
                           GetLowerDomain(n, m, k), GetUpperDomain(m, k)
                       };
        }
        protected override int DomainLowerBound(double p)
        {
            return GetLowerDomain(this.PopulationSize, this.NumberOfSuccesses, this.SampleSize);
        }

        protected override int DomainUpperBound(double p)
        {
            return GetUpperDomain(this.SampleSize, this.NumberOfSuccesses);
        }

        private static int GetLowerDomain(int n, int m, int k)
        {
            return Math.Max(0, m - (n - k));
        }

        private static int GetUpperDomain(int m, int k)
        {
            return Math.Min(k, m);
        }
        public override double Probability(int x)
        {
            double result;
            int populationSize = this.PopulationSize;
            int numberOfSuccesses = this.NumberOfSuccesses;
            int sampleSize = this.SampleSize;
            int[] domain = getDomain(populationSize, numberOfSuccesses, sampleSize);
            if ((x < domain[0]) || (x > domain[1]))
                result = 0.0;
            else
                result = probability(populationSize, numberOfSuccesses, sampleSize, x);

            return result;
        }

        /// <summary>
        /// Computes C(m, x) * C(n - m, k - x) / C(n, k) from log coefficients. For n = 10, m = 4, k
        /// = 5 and x = 2 this is 6 * 20 / 252, about 0.476. Callers keep x inside the feasible
        /// range, so no coefficient has n &lt; k.
        /// </summary>
        private static double probability(int n, int m, int k, int x)
        {
            return Math.Exp(Statistician.BinomialCoefficientLog(m, x) + Statistician.BinomialCoefficientLog(n - m, k - x) - Statistician.BinomialCoefficientLog(n, k));
        }

        /// <summary>
        /// Gives P(X &gt;= x): 1 below the feasible range, 0 above it, and otherwise the sum from
        /// the highest feasible x down to x inclusive.
        /// </summary>
        public double UpperCumulativeProbability(int x)
        {
            double result;
            int populationSize = this.PopulationSize;
            int numberOfSuccesses = this.NumberOfSuccesses;
            int sampleSize = this.SampleSize;
            int[] domain = getDomain(populationSize, numberOfSuccesses, sampleSize);
            if (x < domain[0])
                result = 1.0;
            else if (x > domain[1])
                result = 0.0;
            else
                result = innerCumulativeProbability(domain[1], x, -1, populationSize, numberOfSuccesses, sampleSize);

            return result;
        }

        /// <summary>
        /// Adds probabilities from x0 to x1 inclusive in steps of dx. The loop ends only if x1 is
        /// reachable from x0 in steps of dx, which the callers' range checks ensure.
        /// </summary>
        private double innerCumulativeProbability(int x0, int x1, int dx, int n, int m, int k)
        {
            double sum = probability(n, m, k, x0);
            while (x0 != x1)
            {
                x0 += dx;
                sum += probability(n, m, k, x0);
            }

            return sum;
        }

        private int _numberOfSuccesses;

        private int _populationSize;

        private int _sampleSize;
    }
}
