/*
 * Base class for distributions over integers. A double argument is floored for the cumulative
 * probability, and it must be a whole number to have a non-zero point probability. The inverse
 * cumulative probability runs a binary search between the bounds that subclasses return from
 * DomainLowerBound and DomainUpperBound.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    using System;

    internal abstract class IntegerDistribution : Distribution
    {
        public override double CumulativeProbability(double x)
        {
            return this.CumulativeProbability((int)Math.Floor(x));
        }

        public abstract double CumulativeProbability(int x);

        protected abstract int DomainLowerBound(double p);

        protected abstract int DomainUpperBound(double p);

        public double Probability(double x)
        {
            double floor = Math.Floor(x);
            if (floor == x)
                return this.Probability((int)x);
            else
                return 0.0;
        }

        public abstract double Probability(int x);

        /// <summary>
        /// For a non-decreasing F, this returns the largest x whose cumulative probability does not
        /// exceed probability. With F(0) = 0.3, F(1) = 0.6 and probability 0.5 it returns 0. Moving
        /// low only to points where F &lt;= probability keeps that bound valid. mid is computed as
        /// low + (high - low) / 2 so that bounds near Int32.MaxValue do not overflow. If F at the
        /// lower bound already exceeds probability, the final loop returns one below that bound,
        /// where the shown subclasses report F = 0.
        /// </summary>
        public virtual int InverseCumulativeProbability(double probability)
        {
            int low;
            int high;
            int mid;
            double cumulative;
            Distribution.CheckValidProperty(probability);
            low = this.DomainLowerBound(probability);
            high = this.DomainUpperBound(probability);
            while (low < high)
            {
                mid = low + (high - low) / 2;
                cumulative = this.CumulativeProbability(mid);
                if (cumulative > probability)
                {
                    if (mid == high)
                        --high;
                    else
                        high = mid;
                }
                else if (mid == low)
                    ++low;
                else
                    low = mid;
            }

            cumulative = this.CumulativeProbability(low);
            while (cumulative > probability)
            {
                --low;
                cumulative = this.CumulativeProbability(low);
            }

            return low;
        }
    }
}
