/*
 * Pearson chi-square goodness-of-fit test. ChiSquare sums (actual-expected)^2/expected over paired
 * entries. Test turns that statistic into the upper-tail probability of a chi-squared
 * distribution, by default with one degree of freedom fewer than the number of categories. Inputs
 * must have equal lengths of at least 2, all expected entries positive and all actual entries
 * non-negative, or ArgumentException is thrown.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics {
    using System;

    class ChiSquareTest {

        /// <param name="expected">Expected value</param>
        /// <param name="actual">Actual value</param>
        public double ChiSquare(double[] expected, double[] actual) {
            double sum = 0;
            if (!IsValid(expected, actual)) 
                throw new ArgumentException("not positive and negative");
            for (int i = 0; i < actual.Length; i++) {
                double diff = actual[i] - expected[i];
                // Example: expected 5 and actual 8 add 9/5 = 1.8. IsValid guarantees expected[i]
                // is never 0 here.
                sum += diff * diff / expected[i];
            }
            return sum;
        }

        public static bool IsValid(double[] expected, double[] actual) {
            if (expected.Length < 2
                || expected.Length != actual.Length)
                return false;
            return isPositive(expected) && isNonNegative(actual);
        }

        public double Test(double[] expected, double[] actual) {
            return Test(expected, actual, expected.Length - 1);
        }
        public double Test(double[] expected, double[] actual, double degreeOfFreedom) {
            ChiSquaredDistribution chi =
                new ChiSquaredDistribution(degreeOfFreedom);
            // One minus the CDF is the probability of a statistic at least this large.
            return 1 - chi.CumulativeProbability(ChiSquare(expected, actual));
        }
        private static bool isPositive(double[] values) {
            for (int i = 0; i < values.Length; i++)
                if (values[i] <= 0)
                    return false;
            return true;
        }
        private static bool isNonNegative(double[] values) {
            for (int i = 0; i < values.Length; i++)
                if (values[i] < 0)
                    return false;
            return true;
        }
    }
}
