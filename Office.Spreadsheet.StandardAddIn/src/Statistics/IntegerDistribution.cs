namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    using System;

    /// <summary>
    /// Distribution on whole numbers; real arguments are reduced to integers before the integer
    /// overloads run.
    /// </summary>
    internal abstract class IntegerDistribution : Distribution
    {
        /// <summary>
        /// Floors the argument, so 2.7 gives P(X &lt;= 2) and -0.5 gives P(X &lt;= -1).
        /// </summary>
        public override double CumulativeProbability(double x)
        {
            return this.CumulativeProbability((int)Math.Floor(x));
        }

        public abstract double CumulativeProbability(int x);

        protected abstract int DomainLowerBound(double p);

        protected abstract int DomainUpperBound(double p);

        /// <summary>
        /// Non-integer values have zero mass; 3.0 goes to Probability(3), while 3.5 gives 0.
        /// </summary>
        public double Probability(double x)
        {
            double num = Math.Floor(x);
            if (num == x)
                return this.Probability((int)x);
            else
                return 0.0;
        }

        public abstract double Probability(int x);

        /// <summary>
        /// Returns the largest x whose cumulative probability is at most the given probability,
        /// found by binary search between the domain bounds.
        /// </summary>
        public virtual int InverseCumulativeProbability(double probability)
        {
            int num1;
            int num2;
            int num3;
            double num4;
            Distribution.CheckValidProperty(probability);
            num1 = this.DomainLowerBound(probability);
            num2 = this.DomainUpperBound(probability);
            while (num1 < num2)
            {
                // Writing the midpoint as low + (high - low) / 2 keeps it from overflowing near
                // Int32.MaxValue.
                num3 = num1 + (num2 - num1) / 2;
                num4 = this.CumulativeProbability(num3);
                if (num4 > probability)
                {
                    // Integer division can leave the midpoint on a bound; the single-step moves
                    // here still shrink the interval, so the loop ends.
                    if (num3 == num2)
                        --num2;
                    else
                        num2 = num3;
                }
                else if (num3 == num1)
                    ++num1;
                else
                    num1 = num3;
            }

            num4 = this.CumulativeProbability(num1);
            // After the search, step down until the cumulative value no longer exceeds the
            // probability.
            while (num4 > probability)
            {
                --num1;
                num4 = this.CumulativeProbability(num1);
            }

            return num1;
        }
    }
}
