/*
 * Implements worksheet statistical functions as static methods that take already-converted
 * arguments and return either a number or an Errors value such as #NUM!, #N/A or #DIV/0!. Many
 * methods check their inputs and then hand the work to distribution objects (beta, binomial,
 * chi-squared, F, gamma, normal, t and others), to Statistician helpers, or to the Regression,
 * ChiSquareTest and TTest classes; others compute sums directly. Parameter and method attributes
 * decide how strings, booleans, nulls and ranges become the double arrays, IArray or IRange values
 * each method receives, so the ...A variants mostly re-call their plain counterpart under
 * different attributes. Median and Quartile go through Percentile, StDev and StDevP take square
 * roots of Var and VarP, and NormSDist and NormSInv call NormDist and NormInv. No state is kept
 * between calls, but the sorting methods reorder the array they are given in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Office.Spreadsheet.Extensibility;
using Office.Spreadsheet.StandardAddIn.Statistics;

namespace Office.Spreadsheet.StandardAddIn
{
    /// <summary>
    /// Methods return object so one return type can carry either a double result or an Errors
    /// value; the handful declared as double (FisherInverse, VarP, Count, CountA, CountIf,
    /// CountBlank, Min, MinA, Max, MaxA) can only yield numbers.
    /// </summary>
    [AddInFunctions]
    public static class StatisticalFunctions
    {
        /// <summary>
        /// Evaluates the cumulative beta distribution on the interval [A, B], which defaults to [0,
        /// 1]. Zero shape parameters, an x outside [A, B] or an empty interval give #NUM! before
        /// any distribution object is built.
        /// </summary>
        public static object BetaDist(double x, double alpha, double beta, [Optional(0d)]double A, [Optional(1d)]double B)
        {
            if (alpha == 0)
            {
                return Errors.NumError;
            }

            if (beta == 0)
            {
                return Errors.NumError;
            }

            if (x < A)
            {
                return Errors.NumError;
            }

            if (x > B)
            {
                return Errors.NumError;
            }

            if (A == B)
            {
                return Errors.NumError;
            }

            BetaDistribution dist = new BetaDistribution(alpha, beta);
            // Rescales x onto [0, 1] before the standard beta CDF is applied; for example x = 3 on
            // [2, 6] becomes (3 - 2) / (6 - 2) = 0.25.
            return dist.CumulativeProbability((x - A) / (B - A));
        }

        /// <summary>
        /// Inverts the beta CDF on [A, B], first finding the quantile on [0, 1] and then stretching
        /// it back to the caller's interval.
        /// </summary>
        public static object BetaInv(double probability, double alpha, double beta, [Optional(0d)]double A, [Optional(1d)]double B)
        {
            if (alpha == 0)
            {
                return Errors.NumError;
            }

            if (beta == 0)
            {
                return Errors.NumError;
            }

            if (!Distribution.IsValidProbabilty(probability))
            {
                return Errors.NumError;
            }

            // Probabilities of exactly 0 or 1 are rejected here even when IsValidProbabilty
            // accepts them, so only the open interval reaches the inverse.
            if (probability == 0 || probability == 1)
            {
                return Errors.NumError;
            }

            if (A == B)
            {
                return Errors.NumError;
            }

            

            BetaDistribution dist = new BetaDistribution(alpha, beta);
            // Maps the standard quantile back onto [A, B]; a quantile of 0.25 on [2, 6] returns 2
            // + 4 × 0.25 = 3.
            return A + (B - A) * dist.InverseCumulativeProbability(probability);
        }

        /// <summary>
        /// Gives P(X = number_s) or P(X ≤ number_s) for a binomial with the given trial count and
        /// success probability; an invalid probability or trial count gives #NUM!, and number_s is
        /// passed to the distribution unchanged.
        /// </summary>
        public static object BinomDist(double number_s, int trials, double probability_s, [TreatZeroEmptyAsFalse]bool cumulative)
        {
            if (!Distribution.IsValidProbabilty(probability_s) || !BinomialDistribution.IsValidTrialCount(trials))
            {
                return Errors.NumError;
            }

            BinomialDistribution dist = new BinomialDistribution(trials, probability_s);
            if (cumulative)
            {
                return dist.CumulativeProbability(number_s);
            }
            else
            {
                return dist.Probability(number_s);
            }
        }

        /// <summary>
        /// Returns the right-tail probability of the chi-squared distribution, so the result falls
        /// as x grows; fewer than one degree of freedom or a negative x gives #NUM!.
        /// </summary>
        public static object ChiDist(double x, double deg_freedom)
        {
            if (deg_freedom < 1)
            {
                return Errors.NumError;
            }
            if(x<0)
            {
                return Errors.NumError;
            }

            ChiSquaredDistribution dist = new ChiSquaredDistribution(deg_freedom);
            // Converting the CDF to its complement gives the upper tail, which is what ChiInv
            // inverts.
            return 1 - dist.CumulativeProbability(x);
        }

        /// <summary>
        /// Returns the chi-squared quantile for the given probability; only the degrees of freedom
        /// are checked here, the probability goes to the distribution as given.
        /// </summary>
        public static object ChiInv(double probability, double deg_freedom)
        {
            if (deg_freedom < 1)
            {
                return Errors.NumError;
            }

            ChiSquaredDistribution dist = new ChiSquaredDistribution(deg_freedom);
            return dist.InverseCumulativeProbability(probability);
        }

        /// <summary>
        /// Compares observed against expected counts cell by cell; a single-cell argument is
        /// allowed to arrive as a one-cell range.
        /// </summary>
        [AllowCellToRangeConversion]
        public static object ChiTest(IArray actual_range, IArray expected_range)
        {
            // Both ranges must have the same shape because cells are paired by identical row and
            // column positions.
            if (actual_range.ColumnCount != expected_range.ColumnCount || actual_range.RowCount != expected_range.RowCount)
            {
                return Errors.NaError;
            }

            // A single cell cannot support any degrees of freedom, so at least two cells are
            // required.
            if (actual_range.RowCount * actual_range.ColumnCount < 2)
            {
                return Errors.NaError;
            }

            List<double> actual = new List<double>();
            List<double> expected = new List<double>();
            for (int r = 0; r < actual_range.RowCount; r++) {
                for (int c = 0; c < actual_range.ColumnCount; c++)
                {
                    object xObject = actual_range[r, c];
                    object yObject = expected_range[r, c];
                    // A pair is used only when both cells hold a double; text, blanks or booleans
                    // on either side drop the whole pair so the two lists stay aligned.
                    if (xObject is double && yObject is double)
                    {
                        actual.Add((double)xObject);
                        expected.Add((double)yObject);
                    }
                }
            }

            double[] x = new double[actual.Count];
            actual.CopyTo(x);
            double[] y = new double[expected.Count];
            expected.CopyTo(y);
            int dim = actual_range.RowCount;
            if (dim == 1)
                dim = actual_range.ColumnCount;
            int df = dim - 1;
            if (actual_range.RowCount > 1 && actual_range.ColumnCount > 1)
                df = (actual_range.RowCount - 1) * (actual_range.ColumnCount - 1);

            // Degrees of freedom are (rows-1)*(cols-1) for a table, or the length minus one for a
            // single row or column. Pairs where either cell is not a number are skipped.
            return (new ChiSquareTest()).Test(y, x, df);
        }

        /// <summary>
        /// Half-width of a normal confidence interval: z × σ / √n with z at 1 - alpha/2. For alpha
        /// 0.05, σ 2.5 and size 50, z ≈ 1.96 and the result is 1.96 × 2.5 / 7.071 ≈ 0.693.
        /// </summary>
        public static object Confidence(double alpha, double standard_dev, int size)
        {
            if (size < 0 || standard_dev <= 0)
            {
                return Errors.NumError;
            }

            //calculate zscore
            double prob = 1 - alpha / 2;
            // Checking the derived probability rather than alpha itself rejects any alpha that
            // pushes 1 - alpha/2 outside the valid range.
            if (!Distribution.IsValidProbabilty(prob))
            {
                return Errors.NumError;
            }
            NormalDistribution n = new NormalDistribution(0, 1);
            double z = n.InverseCumulativeProbability(prob);

            return z * standard_dev / Math.Sqrt(size);
        }

        /// <summary>
        /// Correlation coefficient of two equal-length arrays, computed through Regression; arrays
        /// of different lengths after the ignore attributes are applied give #N/A.
        /// </summary>
        [IgnoreStrings, IgnoreBooleans, IgnoreNulls]
        public static object Correl(double[] array1, double[] array2)
        {
            if (array1.Length != array2.Length)
            {
                return Errors.NaError;
            }

            List<double> xArray = new List<double>();
            xArray.AddRange(array1);
            List<double> yArray = new List<double>();
            yArray.AddRange(array2);
            Regression r = new Regression(xArray, yArray);
            return r.Correlation;
        }

        /// <summary>
        /// Sum of squared deviations from the mean; for 1, 2, 3 the mean is 2 and the result is 1 +
        /// 0 + 1 = 2. An empty argument list gives #NUM!.
        /// </summary>
        public static object DevSq([IgnoreBooleans, IgnoreNulls, IgnoreStrings]params double[] number)
        {
            if (number.Length == 0)
            {
                return Errors.NumError;
            }

            double average = Statistician.Mean(number);
            double sum = 0;
            foreach (double n in number)
            {
                double o = n;
                double diff = o - average;
                sum += diff * diff;
            }

            return sum;
        }

        /// <summary>
        /// Exponential CDF or density at x with rate lambda; lambda must be strictly positive,
        /// while x is passed through unchecked.
        /// </summary>
        public static object ExponDist(double x, double lambda, [TreatZeroEmptyAsFalse]bool cumulative)
        {
            if (lambda <= 0)
            {
                return Errors.NumError;
            }

            ExponentialDistribution dist = new ExponentialDistribution(lambda);
            if (cumulative)
            {
                return dist.CumulativeProbability(x);
            }
            else
            {
                return dist.Probability(x);
            }
        }

        /// <summary>
        /// Right-tail F probability, the complement of the CDF, with both degrees of freedom at
        /// least one.
        /// </summary>
        public static object FDist(double x, double deg_freedom1, double deg_freedom2)
        {
            if (deg_freedom1 < 1 || deg_freedom2 < 1)
            {
                return Errors.NumError;
            }

            FDistribution dist = new FDistribution(deg_freedom1, deg_freedom2);
            return 1 - dist.CumulativeProbability(x);
        }

        /// <summary>
        /// Inverse of FDist: because FDist returns a right tail, the quantile is taken at 1 -
        /// probability, so probability 0.05 asks for the 0.95 quantile.
        /// </summary>
        public static object FInv(double probability, double deg_freedom1, double deg_freedom2)
        {
            if (deg_freedom1 < 1 || deg_freedom2 < 1)
            {
                return Errors.NumError;
            }

            FDistribution dist = new FDistribution(deg_freedom1, deg_freedom2);
            return dist.InverseCumulativeProbability(1 - probability);
        }

        /// <summary>
        /// Fisher transformation 0.5 × ln((1 + x)/(1 - x)); x = 0.5 gives ln(3)/2 ≈ 0.549. The
        /// endpoints ±1 are excluded because they produce a zero numerator or denominator.
        /// </summary>
        public static object Fisher(double x)
        {
            if (x <= -1 || x >= 1)
            {
                return Errors.NumError;
            }

            return Math.Log((1 + x)/(1-x)) / 2;
        }

        /// <summary>
        /// Inverse Fisher transformation, equivalent to the hyperbolic tangent of y; y = 0.549
        /// returns about 0.5.
        /// </summary>
        public static double FisherInverse(double y)
        {
            return (Math.Exp(2 * y) - 1) / (Math.Exp(2 * y) + 1);
        }

        /// <summary>
        /// Gamma CDF or density with shape alpha and scale beta; negative x or zero parameters are
        /// rejected here, then GammaDistribution.IsValidParameters applies its own checks.
        /// </summary>
        public static object GammaDist(double x, double alpha, double beta, [TreatZeroEmptyAsFalse]bool cumulative)
        {
            if (x < 0 || alpha == 0 || beta == 0)
            {
                return Errors.NumError;
            }

            if (!GammaDistribution.IsValidParameters(alpha, beta))
            {
                return Errors.NumError;
            }

            GammaDistribution dist = new GammaDistribution(alpha, beta);
            if (cumulative)
            {
                return dist.CumulativeProbability(x);
            }
            else
            {
                return dist.Probability(x);
            }
        }

        /// <summary>
        /// Gamma quantile; the probability must pass IsValidProbabilty and both parameters must be
        /// strictly positive.
        /// </summary>
        public static object GammaInv(double probability, double alpha, double beta)
        {
            if (!Distribution.IsValidProbabilty(probability) || alpha <= 0 || beta <= 0)
            {
                return Errors.NumError;
            }

            GammaDistribution dist = new GammaDistribution(alpha, beta);
            return dist.InverseCumulativeProbability(probability);
        }

        /// <summary>
        /// Natural log of the gamma function, defined here only for positive x.
        /// </summary>
        public static object GammaLn(double x)
        {
            if (x <= 0)
            {
                return Errors.NumError;
            }

            return Statistician.LogGamma(x);
        }

        /// <summary>
        /// Geometric mean computed from a running product kept in a bounded range, with the
        /// overflow or underflow tracked as a logarithm offset in adjust; any value ≤ 0 gives
        /// #NUM!.
        /// </summary>
        public static object GeoMean([IgnoreBooleans, IgnoreNulls, IgnoreStrings]params double[] number)
        {
            if (number.Length == 0)
            {
                return Errors.NumError;
            }

            double power = 1;
            double adjust = 0;

            // roughly e^8, so each rescale shifts the logarithm by 8
            double ceiling = 2980.9579870417274;
            foreach (double n in number)
            {
                double o = n;
                if (o <= 0)
                {
                    return Errors.NumError;
                }

                power *= o;
                // Each division by the ceiling subtracts 8 from ln(power), and adjust records it,
                // so Math.Log(power) + adjust always equals the log of the true product.
                while (power > ceiling)
                {
                    power /= ceiling;
                    adjust += 8;
                }
                // The lower loop keeps power at or above 1, so tiny values cannot underflow to
                // zero across many multiplications.
                while (power < 1)
                {
                    power *= ceiling;
                    adjust -= 8;
                }
            }

            // Trace for 100 and 100: power reaches 10000, is divided once to about 3.3546 with
            // adjust 8, then (ln 3.3546 + 8)/2 = 9.2103/2 and Exp gives 100.
            return Math.Exp((Math.Log(power) + adjust) / number.Length);
        }

        /// <summary>
        /// Harmonic mean n / Σ(1/x); for 2 and 4 the reciprocal sum is 0.75 and the result is 2 /
        /// 0.75 ≈ 2.667. Empty input or any value ≤ 0 gives #NUM!.
        /// </summary>
        public static object HarMean(params double[] numbers)
        {
            if (numbers.Length == 0)
            {
                return Errors.NumError;
            }

            double harmonicSum = 0;
            foreach (double n in numbers)
            {
                double o = n;
                if (o <= 0)
                {
                    return Errors.NumError;
                }

                harmonicSum += 1 / o;
            }

            return numbers.Length / harmonicSum;
        }

        /// <summary>
        /// Hypergeometric probability of k successes in a sample of n drawn from popSize items,
        /// sampleSuccesses of which count as successes; all four arguments are truncated toward
        /// zero before use.
        /// </summary>
        public static object HypGeomDist(double sample_s, double number_sample, double population_s, double number_pop)
        {
            //truncate args to ints
            int k = (int)sample_s;
            int n = (int)number_sample;
            int sampleSuccesses = (int)population_s;
            int popSize = (int)number_pop;

            // The sample must contain at least n - (popSize - sampleSuccesses) successes, because
            // draws beyond the population's failures must be successes; this test uses the
            // untruncated sample_s.
            if (sample_s < n - popSize + sampleSuccesses){
                return Errors.NumError;
            }
            
            if (n < 0)
            {
                return Errors.NumError;
            }

            if (n > popSize)
            {
                return Errors.NumError;
            }
            
            if (sampleSuccesses < 0)
            {
                return Errors.NumError;
            }
            
            if (sampleSuccesses > popSize)
            {
                return Errors.NumError;
            }
            
            if (popSize < 0)
            {
                return Errors.NumError;
            }

            HyperGeometricDistribution dist = new HyperGeometricDistribution(popSize, sampleSuccesses, n);
            return dist.Probability(k);
            
        }

        /// <summary>
        /// Regression intercept of known_y on known_x, where each argument must be a single row or
        /// a single column; paired numeric cells feed Regression.
        /// </summary>
        [IgnoreNulls, IgnoreBooleans, IgnoreStrings]
        public static object Intercept(IArray known_y, IArray known_x)
        {
            int rows = 0;
            int cols = 0;
            int xrows = 0;
            int xcols = 0;

            int size;
            // A range wider than one column is read along its columns (cols = 1), otherwise down
            // its rows (rows = 1); a one-cell range counts as a column. A range that is both wider
            // and taller than one cell gives #N/A.
            if (known_y.ColumnCount > 1)
            {
                cols = 1;
                size = known_y.ColumnCount;
                if (known_y.RowCount > 1)
                {
                    return Errors.NaError;
                }
            }
            else
            {
                rows = 1;
                size = known_y.RowCount;
            }

            // size shrinks to the shorter of the two vectors, so extra cells in the longer one are
            // ignored.
            if (known_x.ColumnCount > 1)
            {
                xcols = 1;
                if (known_x.RowCount > 1)
                {
                    return Errors.NaError;
                }

                size = Math.Min(size, known_x.ColumnCount);
            }
            else
            {
                xrows = 1;
                size = Math.Min(size, known_x.RowCount);
            }
            
            List<double> xValues = new List<double>();
            List<double> yValues = new List<double>();
            // Multiplying the index by 0 or 1 walks each range along its own orientation; a y row
            // paired with an x column reads y at [0, i] and x at [i, 0].
            for (int i = 0; i < size; i++)
            {
                object yObject = known_y[rows*i, cols * i];
                object xObject = known_x[xrows * i, xcols * i];
                if (xObject is double && yObject is double)
                {
                    xValues.Add((double)xObject);
                    yValues.Add((double)yObject);
                }
            }

            // Fewer than two numeric pairs cannot define a line, so #N/A is returned before
            // Regression is built.
            if (xValues.Count < 2)
            {
                return Errors.NaError;
            }

            Regression r = new Regression(xValues, yValues);
            return r.Intercept;
        }

        /// <summary>
        /// Sample excess kurtosis: n(n+1)/((n-1)(n-2)(n-3)) × Σz⁴ - 3(n-1)²/((n-2)(n-3)), with z
        /// the standardized values; fewer than four values or zero spread gives #DIV/0!.
        /// </summary>
        public static object Kurt([IgnoreBooleans, IgnoreNulls, IgnoreStrings]double[] numbers)
        {
            if (numbers.Length < 4)
            {
                return Errors.DivError;
            }

            double mean = Statistician.Mean(numbers);
            double std = Statistician.StandardDeviation(numbers);

            if (std == 0)
            {
                return Errors.DivError;
            }

            double sum = 0;
            double temp;
            for (int n = 0; n < numbers.Length; n++)
            {
                temp = (numbers[n] - mean) / std;
                temp = temp * temp;
                temp = temp * temp;
                sum += temp;
            }

            // denominator is (n-2)(n-3), shared by the scale and the correction term; n ≥ 4 keeps
            // it positive.
            double denominator = (double)(numbers.Length - 2) * (double)(numbers.Length - 3);
            double scale = (double)numbers.Length * (double)(numbers.Length + 1) / ((numbers.Length - 1) * denominator);
            double correction = 3 * (numbers.Length - 1) * (numbers.Length - 1) / denominator;
            return scale * sum - correction;
        }

        /// <summary>
        /// Returns the k-th largest value, with k counted from 1; k outside 1..length gives #NUM!.
        /// </summary>
        public static object Large([TreatArrayValueColumnAsDoubleArray, IgnoreNulls, IgnoreBooleans, IgnoreStrings]double[] array, int k)
        {
            if (k <= 0 || k > array.Length || array.Length == 0)
            {
                return Errors.NumError;
            }

            // After the ascending sort the k-th largest sits k places from the end; for 3, 1, 2
            // and k = 1 the sorted array is 1, 2, 3 and index 2 holds 3.
            Array.Sort(array);
            return array[array.Length - k];
        }

        /// <summary>
        /// Lognormal quantile for a probability accepted by IsValidProbabilty; mean and
        /// standard_dev go to LogNormalDistribution unchecked.
        /// </summary>
        public static object LogInv(double probability, double mean, double standard_dev)
        {
            if (!Distribution.IsValidProbabilty(probability))
            {
                return Errors.NumError;
            }

            LogNormalDistribution dist = new LogNormalDistribution(mean, standard_dev);
            return dist.InverseCumulativeProbability(probability);
        }

        /// <summary>
        /// Lognormal CDF at x; no argument checks are made before the distribution is built.
        /// </summary>
        public static object LogNormDist(double x, double mean, double standard_dev)
        {
            LogNormalDistribution dist = new LogNormalDistribution(mean, standard_dev);
            return dist.CumulativeProbability(x);
        }

        /// <summary>
        /// Median as the 0.5 percentile: odd counts land exactly on the middle element, even counts
        /// average the two middle elements.
        /// </summary>
        public static object Median([IgnoreNulls, IgnoreBooleans, IgnoreStrings]double[] array)
        {
            return Percentile(array, 0.5);
        }

        /// <summary>
        /// Most frequent value, tallied in a dictionary keyed by the exact double; each occurrence
        /// removes the old entry and re-adds it with the count raised by one.
        /// </summary>
        public static object Mode([IgnoreBooleans, IgnoreNulls, IgnoreStrings]params double[] number)
        {
            // initialize count hash
            Dictionary<double, int> counts = new Dictionary<double, int>();

            // for each index item
            foreach (double n in number)
            {
                double o = n;

                int c;
                // get the current count of the current value
                // remove the current count in hash
                if (counts.TryGetValue(o, out c))
                {
                    counts.Remove(o);
                }

                // increase count
                c++;

                //add item to the hash
                counts.Add(o, c);
            }
            //end foreach

            // find the largest number in hash and save it's value (value) and frequency (count)
            int max = 0;
            double mode = 0;
            // The strict greater-than keeps the first pair met in the dictionary's enumeration
            // among values sharing the top count.
            foreach (KeyValuePair<double, int> pair in counts)
            {
                if (pair.Value > max)
                {
                    max = pair.Value;
                    mode = pair.Key;
                }
            }

            // When no value occurs twice, including empty input, there is no mode and #NUM! is
            // returned.
            if (max <= 1)
            {
                return Errors.NumError;
            }

            // return number
            return mode;
        }

        /// <summary>
        /// Normal CDF or density at x; cumulative is optional and defaults to the density.
        /// </summary>
        public static object NormDist(double x, double mean, double standard_dev, [Optional(false), TreatZeroEmptyAsFalse]bool cumulative)
        {
            NormalDistribution dist = new NormalDistribution(mean, standard_dev);
            if (cumulative)
            {
                return dist.CumulativeProbability(x);
            }
            else
            {
                return dist.Probability(x);
            }
        }

        public static object NormInv(double probability, double mean, double standard_dev)
        {
            if (!Distribution.IsValidProbabilty(probability))
            {
                return Errors.NumError;
            }

            NormalDistribution dist = new NormalDistribution(mean, standard_dev);
            return dist.InverseCumulativeProbability(probability);
        }

        /// <summary>
        /// Standard normal CDF, routed through NormDist with mean 0, deviation 1 and the cumulative
        /// flag set.
        /// </summary>
        public static object NormSDist(double z)
        {
            return NormDist(z, 0, 1, true);
        }

        /// <summary>
        /// Standard normal quantile, routed through NormInv with mean 0 and deviation 1.
        /// </summary>
        public static object NormSInv(double probability)
        {
            if (!Distribution.IsValidProbabilty(probability))
            {
                return Errors.NumError;
            }

            return NormInv(probability, 0, 1);
        }

        /// <summary>
        /// Pearson coefficient as covariance divided by the product of the two population standard
        /// deviations from VarP; an empty array or a constant array gives #NUM!.
        /// </summary>
        [IgnoreBooleans, IgnoreStrings, IgnoreNulls, TreatArrayValueColumnAsDoubleArray]
        public static object Pearson(double[] array1, double[] array2)
        {
            if (array1.Length * array2.Length == 0)
            {
                return Errors.NumError;
            }

            double stdDev1 = Math.Sqrt(VarP(array1));
            double stdDev2 = Math.Sqrt(VarP(array2));

            if (stdDev1 * stdDev2 == 0)
            {
                return Errors.NumError;
            }

            double covar = Statistician.Covariance(array1, array2);

            return covar / stdDev1 / stdDev2;
        }

        /// <summary>
        /// Percentile by linear interpolation between sorted neighbours; k must lie in [0, 1] and
        /// the array must be non-empty.
        /// </summary>
        public static object Percentile([IgnoreBooleans, IgnoreNulls, IgnoreStrings]double[] array, double k)
        {
            if (k < 0 || k > 1 || array.Length == 0)
            {
                return Errors.NumError;
            }

            Array.Sort(array);

            // rank is a zero-based fractional position; for 1, 2, 3, 4 and k = 0.5, rank = 1.5 and
            // the result is 0.5 × 2 + 0.5 × 3 = 2.5.
            double rank = (array.Length - 1) * k;
            int intPart = (int)rank;
            double fracPart = rank - intPart;
            // Interpolation is skipped when the rank is whole or sits on the last element, which
            // also keeps intPart + 1 inside the array when k = 1.
            if (fracPart == 0 || (intPart + 1) >= array.Length)
            {
                return array[intPart];
            }

            return (1 - fracPart) * array[intPart] + fracPart * array[intPart + 1];       
        }

        /// <summary>
        /// Poisson probability of exactly, or at most, a count of events for the given mean; a null
        /// argument arrives as zero.
        /// </summary>
        [TreatNullsAsZero]
        public static object Poisson(double x, double mean, [TreatZeroEmptyAsFalse]bool cumulative)
        {
            if (mean < 0)
            {
                return Errors.NumError;
            }

            //trunc to int
            int events = (int)x;
            if (events < 0)
            {
                return Errors.NumError;
            }

            if (cumulative)
            {
                return new PoissonDistribution(mean).CumulativeProbability(events);
            }
            else
            {
                return new PoissonDistribution(mean).Probability(events);
            }
        }

        /// <summary>
        /// Quartile k maps to percentile k/4, so 0 is the minimum, 2 the median and 4 the maximum;
        /// k outside 0..4 becomes a percentile outside [0, 1] and Percentile returns #NUM!.
        /// </summary>
        public static object Quartile([IgnoreBooleans, IgnoreNulls, IgnoreStrings, TreatArrayValueColumnAsDoubleArray]double[] array, int k)
        {
            return Percentile(array, k / 4d);
        }

        /// <summary>
        /// Sample skewness n/((n-1)(n-2)) × Σz³, with z scaled by the square root of
        /// Statistician.Variance; fewer than three values or zero spread gives #NUM!.
        /// </summary>
        public static object Skew([IgnoreBooleans, IgnoreNulls, IgnoreStrings]double[] number)
        {
            if (number.Length < 3)
            {
                return Errors.NumError;
            }

            double mean = Statistician.Mean(number);
            double std = Math.Sqrt(Statistician.Variance(number));

            if (std == 0)
            {
                return Errors.NumError;
            }

            double result = 0;
            foreach (double n in number)
            {
                double o = n;
                double x = (o - mean) / std;
                result += x * x * x;
            }

            // The sum is a double, so the successive divisions by n-1 and n-2 are floating point
            // rather than integer divisions.
            return result *
                number.Length /
                (number.Length - 1) /
                (number.Length - 2);
        }

        /// <summary>
        /// Regression slope of known_y on known_x, reading the two ranges with the same
        /// row-or-column walk and numeric pairing as Intercept.
        /// </summary>
        [IgnoreStrings, IgnoreBooleans, IgnoreNulls]
        public static object Slope(IArray known_y, IArray known_x)
        {
            int rows = 0;
            int cols = 0;
            int xrows = 0;
            int xcols = 0;

            int size;
            if (known_y.ColumnCount > 1)
            {
                cols = 1;
                size = known_y.ColumnCount;
                if (known_y.RowCount > 1)
                {
                    return Errors.NaError;
                }
            }
            else
            {
                rows = 1;
                size = known_y.RowCount;
            }

            if (known_x.ColumnCount > 1)
            {
                xcols = 1;
                if (known_x.RowCount > 1)
                {
                    return Errors.NaError;
                }

                size = Math.Min(size, known_x.ColumnCount);
            }
            else
            {
                xrows = 1;
                size = Math.Min(size, known_x.RowCount);
            }

            List<double> xValues = new List<double>();
            List<double> yValues = new List<double>();
            for (int i = 0; i < size; i++)
            {
                object yObject = known_y[rows * i, cols * i];
                object xObject = known_x[xrows * i, xcols * i];
                if (xObject is double && yObject is double)
                {
                    xValues.Add((double)xObject);
                    yValues.Add((double)yObject);
                }
            }

            if (xValues.Count < 2)
            {
                return Errors.NaError;
            }

            Regression r = new Regression(xValues, yValues);
            return r.Slope;
        }

        /// <summary>
        /// Returns the k-th smallest value, with k counted from 1; k outside 1..length gives #NUM!.
        /// </summary>
        public static object Small([TreatArrayValueColumnAsDoubleArray, IgnoreStrings, IgnoreNulls, IgnoreBooleans]double[] array, int k)
        {
            // Decrementing converts k to a zero-based index, so k = 1 reads element 0 of the
            // sorted array.
            k--;
            if (k<0 || k>=array.Length)
            {
                return Errors.NumError;
            }

            Array.Sort(array);
            return array[k];
        }

        /// <summary>
        /// z-score (x - mean) / standard_dev; only a zero deviation is rejected.
        /// </summary>
        public static object Standardize(double x, double mean, double standard_dev)
        {
            if (standard_dev == 0)
            {
                return Errors.NumError;
            }

            return (x - mean) / standard_dev;
        }

        /// <summary>
        /// Sample standard deviation as the square root of Var; fewer than two values gives
        /// #DIV/0!, the case where Var's n-1 divisor would be zero.
        /// </summary>
        public static object StDev([IgnoreBooleans(ReferenceOption.IgnoreAll), IgnoreNulls, IgnoreStrings(ReferenceOption.IgnoreAll)]params double[] numbers)
        {
            if (numbers.Length < 2)
            {
                return Errors.DivError;
            }
            object result = Var(numbers);
            if (result is double)
            {
                return Math.Sqrt((double)result);
            }

            // A non-double result from Var is passed on unchanged instead of having a square root
            // taken.
            return result;
        }

        /// <summary>
        /// Same computation as StDev, with its attributes letting booleans count as numbers and
        /// nulls and reference text count as zero.
        /// </summary>
        public static object StDevA([TreatNullsAsZero, TreatBooleansAsDouble, TreatStringsAsZero(ReferenceOption.IgnoreAll)]params double[] numbers)
        {
            return StDev(numbers);
        }

        /// <summary>
        /// Population standard deviation as the square root of VarP; empty input gives #DIV/0!.
        /// </summary>
        public static object StDevP([IgnoreStrings(ReferenceOption.IgnoreAll), IgnoreBooleans(ReferenceOption.IgnoreAll), IgnoreNulls]params double[] numbers)
        {
            if (numbers.Length < 1)
            {
                return Errors.DivError;
            }
            object result = VarP(numbers);
            if (result is double)
            {
                return Math.Sqrt((double)result);
            }

            return result;
        }

        /// <summary>
        /// Same computation as StDevP under the counting-as-values attributes used by StDevA.
        /// </summary>
        public static object StDevPA([TreatNullsAsZero, TreatStringsAsZero(ReferenceOption.IgnoreAll), TreatBooleansAsDouble]params double[] numbers)
        {
            return StDevP(numbers);
        }

        /// <summary>
        /// Standard error of predicted y from a least-squares fit on x, built from five running
        /// sums; arrays must be non-empty and of equal length or #N/A is returned.
        /// </summary>
        public static object STEYX([TreatArrayValueColumnAsDoubleArray]double[] known_y, [TreatArrayValueColumnAsDoubleArray]double[] known_x)
        {
            if (known_y.Length == 0 || known_x.Length != known_y.Length)
            {
                return Errors.NaError;
            }

            double sum1 = 0;
            double sum2 = 0;
            double sum3 = 0;
            double sum4 = 0;
            double sum5 = 0;

            int size = known_x.Length;

            for (int n = 0; n < size; n++)
            {
                double x = known_x[n];
                double y = known_y[n];

                sum1 += x;
                sum2 += y;
                sum3 += x * x;
                sum4 += y * y;
                sum5 += x * y;
            }

            // For x 1, 2, 3 and y 1, 2, 4: sums are 6, 7, 14, 21, 17, so crossSpreadSquared = (51
            // - 42)² = 81, xSpread = 6, and the result is √((63 - 49 - 13.5)/3) ≈ 0.408.
            double crossSpreadSquared = size * sum5 - sum1 * sum2;
            crossSpreadSquared *= crossSpreadSquared;
            double xSpread = size * sum3 - sum1 * sum1;
            if (xSpread == 0)
            {
                return Errors.NumError;
            }

            // Standard error of y estimated from x, with n-2 degrees of freedom; xSpread is n times
            // the spread of x and is zero when all x are equal.
            return Math.Sqrt((size * sum4 - sum2 * sum2 - crossSpreadSquared / xSpread) / (size * (size - 2)));
        }

        /// <summary>
        /// Student t tail probability for a non-negative x, with tails restricted to 1 or 2.
        /// </summary>
        [TreatNullsAsZero]
        public static object TDist(double x, double deg_freedom, int tails)
        {
            if (x < 0)
            {
                return Errors.NumError;
            }

            switch (tails)
            {
                case 1:
                case 2:
                    TDistribution dist = new TDistribution(deg_freedom);
                    // The one-tail area above x is doubled for two tails, relying on the
                    // distribution's symmetry; a null tails argument becomes 0 and falls to #NUM!.
                    return tails * (1 - dist.CumulativeProbability(x));
                default:
                    return Errors.NumError;
            }
        }

        /// <summary>
        /// Two-tailed t quantile: the returned value t leaves probability/2 in each tail.
        /// </summary>
        public static object TInv(double probability, int degrees_freedom)
        {
            if (!Distribution.IsValidProbabilty(probability))
            {
                return Errors.NumError;
            }

            if (degrees_freedom < 1)
            {
                return Errors.NumError;
            }

            // Converting the two-tailed probability to a lower-tail one; 0.05 becomes 0.975, which
            // for 10 degrees of freedom gives about 2.228.
            double prob = 1 - probability / 2;
            TDistribution dist = new TDistribution(degrees_freedom);

            return dist.InverseCumulativeProbability(prob);
        }

        /// <summary>
        /// Mean after sorting and removing the same number of values from each end; percent is the
        /// total share removed and must lie in [0, 1].
        /// </summary>
        public static object TrimMean([IgnoreBooleans, IgnoreNulls, IgnoreStrings, TreatArrayValueColumnAsDoubleArray]double[] array, double percent)
        {
            if (percent < 0 || percent > 1)
            {
                return Errors.NumError;
            }

            // The count dropped per end is truncated; for 10 values and percent 0.25, 10 × 0.25 /
            // 2 = 1.25 drops one value from each end and averages the remaining eight.
            int ndropped = (int)(array.Length*percent/2);
            double sum = 0;
            Array.Sort(array);
            for (int i = ndropped; i < (array.Length - ndropped); i++)
            {
                sum += array[i];
            }

            return sum / (array.Length - 2 * ndropped);
        }

        /// <summary>
        /// Student t-test on two samples: type 1 is paired, type 2 assumes equal variances, type 3
        /// allows unequal variances; paired samples must have equal lengths or #N/A is returned.
        /// </summary>
        public static object TTest([IgnoreBooleans, IgnoreStrings, IgnoreNulls]double[] array1, [IgnoreStrings, IgnoreBooleans, IgnoreNulls]double[] array2, int tails, int type)
        {
            if (tails < 1 || tails > 2)
            {
                return Errors.NumError;
            }

            if (type < 1 || type > 3)
            {
                return Errors.NumError;
            }

            if (type == 1 && array1.Length != array2.Length)
            {
                return Errors.NaError;
            }

            TTest t = new TTest();
            // The result of each test method is multiplied by 0.5 for one tail or by 1 for two
            // tails.
            double prob = tails / 2.0;

            switch (type)
            {
                case 1:
                    return t.PairedTTest(array1, array2) * prob;
                case 2:
                    return t.HomoScedasticTTest(array1, array2) * prob;
                case 3:
                    return t.HeteroScedasticTTest(array1, array2) * prob;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Sample variance Σ(x - mean)² / (n - 1); StDev relies on this and guards the count before
        /// calling it.
        /// </summary>
        public static object Var([IgnoreBooleans(ReferenceOption.IgnoreAll), IgnoreNulls, IgnoreStrings(ReferenceOption.IgnoreAll)]params double[] numbers)
        {
            double mean = Statistician.Mean(numbers);
            double sum = 0;
            foreach (double n in numbers)
            {
                double val = n; //no erroring strings in our function per our attributes.
                double diff = val - mean;
                sum += diff * diff;
            }

            // The n-1 divisor makes this the sample estimate; for 1, 2, 3 the squared deviations
            // sum to 2 and the result is 2 / 2 = 1.
            return sum / (numbers.Length - 1);
        }

        /// <summary>
        /// Same computation as Var under attributes that turn booleans into numbers and nulls and
        /// reference text into zeros.
        /// </summary>
        public static object VarA([TreatStringsAsZero(ReferenceOption.IgnoreAll), TreatBooleansAsDouble, TreatNullsAsZero]params double[] numbers)
        {
            return Var(numbers);
        }

        /// <summary>
        /// Population variance Σ(x - mean)² / n, returned as a plain double so StDevP and Pearson
        /// can use it without unwrapping; for 1, 2, 3 it is 2 / 3.
        /// </summary>
        public static double VarP([IgnoreBooleans(ReferenceOption.IgnoreAll), IgnoreStrings(ReferenceOption.IgnoreAll), IgnoreNulls]params double[] numbers)
        {
            double mean = Statistician.Mean(numbers);
            double sum = 0;
            foreach (double n in numbers)
            {
                double val = n;
                double diff = val - mean;
                sum += diff * diff;
            }

            return sum / numbers.Length;
        }

        /// <summary>
        /// Population variance under the counting-as-values attributes, with empty input guarded as
        /// #DIV/0! before VarP divides by the count.
        /// </summary>
        public static object VarPA([TreatBooleansAsDouble, TreatNullsAsZero, TreatStringsAsZero(ReferenceOption.IgnoreAll)]params double[] numbers)
        {
            if (numbers.Length < 1)
            {
                return Errors.DivError;
            }
            return VarP(numbers);
        }

        /// <summary>
        /// Weibull CDF or density; negative x or a zero alpha or beta gives #NUM!.
        /// </summary>
        public static object Weibull(double x, double alpha, double beta, [TreatZeroEmptyAsFalse]bool cumulative)
        {
            if (x < 0 || alpha == 0 || beta == 0)
            {
                return Errors.NumError;
            }

            WeibullDistribution dist = new WeibullDistribution(alpha, beta);
            if (cumulative)
            {
                return dist.CumulativeProbability(x);
            }
            else
            {
                return dist.Probability(x);
            }
        }

        /// <summary>
        /// One-sided z-test p-value 1 - Φ(z) with z = (mean - mu)/(sigma/√n); for mean 5, mu 4,
        /// sigma 2 and 16 values, z = 2 and the result is about 0.0228.
        /// </summary>
        public static object ZTest(double[] array, double mu, [Optional(System.Math.PI/(-1))] double sigma)
        {
            double mean = Statistician.Mean(array);
            int n = array.Length;
            // Receiving exactly -π, the declared default, replaces sigma with
            // Statistician.StandardDeviation of the array; any other non-positive sigma gives
            // #NUM!.
            if (sigma == System.Math.PI / (-1))
                sigma = Statistician.StandardDeviation(array);

            if (sigma <= 0)
            {
                return Errors.NumError;
            }
            double z = (mean - mu) / (sigma / Math.Sqrt(n));
            object phi = NormSDist(z);
            if (phi is double)
            {
                // NormSDist gives the lower-tail area, so its complement is the chance of a mean
                // at least this far above mu.
                return 1.0 - (double)phi;
            }

            return phi;
        }
        #region Auto

        /// <summary>
        /// Arithmetic mean of whatever values the attributes let through; an empty result gives
        /// #DIV/0!.
        /// </summary>
        public static object Average([IgnoreStrings(ReferenceOption.ReferenceOnly), IgnoreBooleans(ReferenceOption.ReferenceOnly), TreatStringsAsError, TreatBooleansAsDouble, IgnoreNulls]params double[] number)
        {
            if (number.Length == 0)
            {
                return Errors.DivError;
            }

            return Statistician.Mean(number);
        }

        /// <summary>
        /// Same averaging as Average, with its attributes instead turning reference text into zeros
        /// and booleans into numbers.
        /// </summary>
        public static object AverageA([TreatStringsAsError(ReferenceOption.ValueOnly), IgnoreNulls, TreatStringsAsZero(ReferenceOption.ReferenceOnly), TreatBooleansAsDouble(ReferenceOption.IgnoreAll)]params double[] numbers)
        {
            return Average(numbers);
        }

        /// <summary>
        /// Mean absolute deviation from the mean; for 1, 2, 6 the mean is 3, deviations are 2, 1,
        /// 3, and the result is 6 / 3 = 2.
        /// </summary>
        public static object AveDev(params double[] number)
        {
            if (number.Length == 0)
            {
                return Errors.DivError;
            }

            double mean = Statistician.Mean(number);
            double sum = 0;
            foreach (double n in number)
            {
                double temp = n;
                sum += Math.Abs(temp - mean);
            }

            return sum / number.Length;
        }

        /// <summary>
        /// Covariance of two arrays through Statistician.Covariance; unequal lengths give #N/A.
        /// </summary>
        public static object Covar(double[] array1, double[] array2)
        {
            if (array1.Length != array2.Length)
            {
                return Errors.NaError;
            }

            return Statistician.Covariance(array1, array2);
        }

        /// <summary>
        /// Averages cells chosen by testing criteria against range, taking the values from
        /// average_range when given and from range itself otherwise.
        /// </summary>
        public static object AverageIf(IRange range, string criteria, [Optional(null)] IRange average_range)
        {
            Criteria c = new Criteria(criteria);
            IRange averageRange = average_range == null ? range : average_range;
            // The offset between the two ranges' top-left corners links each matching cell to its
            // partner; with range A1:A3 and average_range B1:B3 the offset is row 0, column 1.
            CellRelativeAddress correction = new CellRelativeAddress() { Row = averageRange.RowIndex - range.RowIndex, Column = averageRange.ColumnIndex - range.ColumnIndex };
            double total = 0;
            int count = 0;
            IParameterConverter paramConverter = Office.Spreadsheet.Extensibility.CompositeArgumentConverter.ToDoubleConverter();
            foreach (ICell cell in range.GetNonEmptyCells())
            {
                if (!c.Matches(cell))
                    continue;

                // Indexing the matching cell's own one-cell range by the offset reaches the cell
                // in the same relative position of averageRange.
                ICell avg = cell.ToRange()[correction.Row, correction.Column];

                object valueObject = avg.Value;

                double? value = null;
                if (valueObject is double)
                    value = (double)valueObject;

                // Each value also runs through the standard double converter; a successful
                // conversion overrides the raw double read above.
                ConversionData data = new ConversionData(range.Worksheet.Workbook, range.Worksheet, valueObject, typeof(double));
                paramConverter.Convert(data);

                // A conversion that succeeds but carries an error value stops the whole average
                // and returns that error.
                if (data.Successful)
                {
                    if (data.Error != null)
                    {
                        return data.Error;
                    }
                    value = (double)data.Result;
                }

                // Cells whose value neither is a double nor converts successfully are left out of
                // both the total and the count.
                if (value.HasValue)
                {
                    total += value.Value;
                    count++;
                }
            }

            if (count == 0)
            {
                return Errors.DivError;
            }

            total = total / count;

            return total;
        }

        /// <summary>
        /// Position of number among the numeric values in ref, counted from 1; order 0 ranks from
        /// largest, any other order from smallest.
        /// </summary>
        public static object Rank([WorksheetContext]IWorksheet context, double number, IRange @ref, [Optional(0)]int order)
        {
            List<double> numbers = new List<double>();

            foreach (ICell c in @ref.GetNonEmptyCells())
            {
                object o = c.Value;
                if (o is int) numbers.Add((int)o);
                if (o is double) numbers.Add((double)o);
                // Date values join the list after conversion to double through the worksheet
                // context.
                if (o is DateTime) numbers.Add(context.ChangeType<double>(o));
            }

            numbers.Sort();

            // Reversing the ascending sort yields descending order, so rank 1 goes to the largest
            // value.
            if (order == 0)
            {
                numbers.Reverse();
            }

            // IndexOf returns the first match, so tied values share the best rank: for 5, 3, 5, 1
            // in descending order, 5 ranks 1. A number absent by exact equality gives #N/A.
            int i = numbers.IndexOf(number);
            if (i < 0)
            {
                return Errors.NaError;
            }
            else
            {
                return i + 1;
            }
        }

        /// <summary>
        /// Counts the values that survive the attributes, which drop text, errors, nulls and
        /// booleans inside references before the array is built.
        /// </summary>
        public static int Count([IgnoreStrings(ReferenceOption.IgnoreAll), IgnoreErrors(ReferenceOption.IgnoreAll), IgnoreBooleans(ReferenceOption.ReferenceOnly), TreatBooleansAsDouble(ReferenceOption.ValueOnly), IgnoreNulls]params double[] values)
        {
            return values.Length;
        }

        /// <summary>
        /// Counts through Count, with attributes that turn errors, booleans and reference text into
        /// numbers so those cells are included too.
        /// </summary>
        public static double CountA([IgnoreNulls, TreatErrorsAsZero(ReferenceOption.IgnoreAll), TreatBooleansAsDouble, TreatStringsAsZero(ReferenceOption.IgnoreAll)]params double[] values)
        {
            return Count(values);
        }

        /// <summary>
        /// Counts the items of the range that satisfy the criteria; the attribute delivers the
        /// range as a sequence of cell values.
        /// </summary>
        [TreatRangeAsEnumerableObject]
        public static double CountIf(IEnumerable<object> range, string criteria)
        {
            Criteria c = new Criteria(criteria);
            double count = 0;
            foreach (object o in range)
            {
                if (c.Matches(o))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Blank count as total cells minus filled cells, where a null value or an empty string
        /// still counts as blank.
        /// </summary>
        public static double CountBlank([AllowCellToRangeConversion]IRange range)
        {
            int filled = 0;
            foreach (ICell cell in range.GetNonEmptyCells())
            {
                object value = cell.Value;
                if (value == null)
                {
                    continue;
                }

                string text = value as string;
                if (text != null && text.Length == 0)
                {
                    continue;
                }

                filled++;
            }

            // For a 3 × 2 range with four non-empty cells, one of them holding an empty string,
            // filled is 3 and the result is 6 - 3 = 3.
            return range.RowSpan * range.ColumnSpan - filled;
        }

        /// <summary>
        /// Smallest value, with 0 returned when no numbers remain after the attributes are applied.
        /// </summary>
        public static double Min([IgnoreBooleans, IgnoreStrings, IgnoreNulls]params double[] numbers)
        {
            if (numbers.Length == 0)
            {
                return 0;
            }

            double min = numbers[0];
            foreach (double n in numbers)
            {
                min = Math.Min(min, n);
            }

            return min;
        }

        /// <summary>
        /// Minimum under attributes that count booleans as numbers and text as zero.
        /// </summary>
        public static double MinA([TreatBooleansAsDouble, TreatStringsAsZero, IgnoreNulls]params double[] numbers)
        {
            return Min(numbers);
        }

        /// <summary>
        /// Largest value, with 0 returned when no numbers remain after the attributes are applied.
        /// </summary>
        public static double Max([IgnoreBooleans, IgnoreStrings, IgnoreNulls]params double[] numbers)
        {
            if (numbers.Length == 0)
            {
                return 0;
            }

            double max = numbers[0];
            foreach (double n in numbers)
            {
                max = Math.Max(max, n);
            }

            return max;
        }

        /// <summary>
        /// Maximum under attributes that count booleans as numbers and text as zero.
        /// </summary>
        public static double MaxA([IgnoreNulls, TreatBooleansAsDouble, TreatStringsAsZero]params double[] numbers)
        {
            return Max(numbers);
        }
        #endregion
    }
}
