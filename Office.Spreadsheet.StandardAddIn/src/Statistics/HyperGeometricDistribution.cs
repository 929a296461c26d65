namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    using System;

    /// <summary>
    /// Hypergeometric distribution: successes among k draws without replacement from n items of
    /// which m are successes.
    /// </summary>
    internal class HyperGeometricDistribution : IntegerDistribution
    {
        public HyperGeometricDistribution(int populationSize, int numberOfSuccesses, int sampleSize)
        {
            // The cross checks run before the property setters, so a negative argument here can
            // fail with the cross check's message first.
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


        public override double CumulativeProbability(int x)
        {
            int num = this.PopulationSize;
            int num2 = this.NumberOfSuccesses;
            int num3 = this.SampleSize;
            int[] numArray = getDomain(num, num2, num3);
            if (x < numArray[0])
                return 0.0;

            // At or above the largest attainable count, all mass is included.
            if (x >= numArray[1])
                return 1;

            return innerCumulativeProbability(numArray[0], x, 1, num, num2, num3);
        }

        /// <summary>
        /// Element 0 is the lowest attainable success count, element 1 the highest.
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
            // The arguments are passed in swapped order, but min(k, m) gives the same result
            // either way.
            return GetUpperDomain(this.SampleSize, this.NumberOfSuccesses);
        }

        /// <summary>
        /// max(0, m - (n - k)): with n = 10, m = 8 and k = 5, at least 3 successes are drawn.
        /// </summary>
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
            double num;
            int num2 = this.PopulationSize;
            int num3 = this.NumberOfSuccesses;
            int num4 = this.SampleSize;
            int[] numArray = getDomain(num2, num3, num4);
            if ((x < numArray[0]) || (x > numArray[1]))
                num = 0.0;
            else
                num = probability(num2, num3, num4, x);

            return num;
        }

        private static double probability(int n, int m, int k, int x)
        {
            // C(m, x) C(n - m, k - x) / C(n, k), in logs to avoid overflow; with n = 10, m = 4, k
            // = 3, x = 1: 4 * 15 / 120 = 0.5.
            return Math.Exp(Statistician.BinomialCoefficientLog(m, x) + Statistician.BinomialCoefficientLog(n - m, k - x) - Statistician.BinomialCoefficientLog(n, k));
        }

        /// <summary>
        /// Returns P(X &gt;= x), summed downward from the upper bound.
        /// </summary>
        public double UpperCumulativeProbability(int x)
        {
            double num;
            int num2 = this.PopulationSize;
            int num3 = this.NumberOfSuccesses;
            int num4 = this.SampleSize;
            int[] numArray = getDomain(num2, num3, num4);
            if (x < numArray[0])
                num = 1.0;
            else if (x > numArray[1])
                num = 0.0;
            else
                num = innerCumulativeProbability(numArray[1], x, -1, num2, num3, num4);

            return num;
        }

        /// <summary>
        /// Sums probabilities from x0 to x1 inclusive, stepping by dx; x1 must be reachable from x0
        /// in dx steps, or the loop never ends.
        /// </summary>
        private double innerCumulativeProbability(int x0, int x1, int dx, int n, int m, int k)
        {
            double num = probability(n, m, k, x0);
            while (x0 != x1)
            {
                x0 += dx;
                num += probability(n, m, k, x0);
            }

            return num;
        }

        private int _numberOfSuccesses;

        private int _populationSize;

        private int _sampleSize;
    }
}
