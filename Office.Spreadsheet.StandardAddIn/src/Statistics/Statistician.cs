/*
 * Numerical helpers for the statistics code: sample summaries over double arrays, log-gamma, the
 * regularized incomplete gamma and beta functions, and log-space binomial coefficients and
 * factorials. GammaDistribution calls LogGamma and RegularizedGammaP, PoissonDistribution calls
 * FactorialDouble and regularizedGammaQ, and HyperGeometricDistribution calls
 * BinomialCoefficientLog. RegularizedGammaP and regularizedGammaQ call each other, each passing
 * along the range the other handles directly. LogGamma and the regularized functions return NaN
 * for arguments outside their domain. IncompleteBeta and the two-argument LogBeta return fixed
 * values instead, and the binomial and factorial helpers throw.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics
{
    using System;
    using System.Collections.Generic;

    internal class Statistician
    {
        /// <summary>
        /// Default convergence tolerance for the short RegularizedGammaP and RegularizedBeta
        /// overloads.
        /// </summary>
        private const double DefaultEpsilon = 1E-08;

        private const double EPS = 2.220E-16;

        /// <summary>
        /// IncompleteBeta and the two-argument LogBeta return 0 when p + q exceeds this value.
        /// </summary>
        private const double LogGammaXMaxValue = 2.55E+305;

        /// <summary>
        /// BetaFraction stops once the last factor it multiplies in is within this distance of 1.
        /// </summary>
        private const double Precision = 8.880E-16;

        /// <summary>
        /// Smallest magnitude BetaFraction lets a denominator take. Smaller values, zero included,
        /// are replaced by this before inversion.
        /// </summary>
        private const double XMININ = 2.230E-308;

        private static readonly double HALF_LOG_2_PI = 0.5 * Math.Log(2 * Math.PI);

        /// <summary>
        /// Coefficient table for LogGamma: entry 0 is added as is, and entry i is divided by x + i.
        /// </summary>
        private static readonly double[] lanczos = new[]
        {
            0.9999999999999971, 57.15623566586292, -59.59796035547549,
            14.136097974741746, -0.4919138160976202, 0.00003399464998481189,
            0.00004652362892704858, -0.00009837447530487956, 0.0001580887032249125,
            -0.00021026444172410488, 0.00021743961811521265,
            -0.0001643181065367639, 0.00008441822398385275,
            -0.0000261908384015814, 0.0000036899182659531625
        };

        private static readonly int MaxIterations = 1000;

        /// <summary>
        /// Inherits the checks in SumDifference. For {3, 5} and {1, 2} it gives 5 / 2 = 2.5.
        /// </summary>
        internal static double MeanDifference(double[] sample1, double[] sample2)
        {
            return SumDifference(sample1, sample2) / sample1.Length;
        }

        /// <summary>
        /// Both arrays must have the same non-zero length; otherwise ArgumentException is thrown.
        /// </summary>
        internal static double SumDifference(double[] sample1, double[] sample2)
        {
            int length = sample1.Length;
            if (length != sample2.Length || length < 1)
            {
                throw new ArgumentException("array2.Length");
            }

            double result = 0;
            for (int i = 0; i < length; i++)
            {
                result += sample1[i] - sample2[i];
            }

            return result;
        }

        /// <summary>
        /// Enumerates the sequence once. An empty sequence gives 0 / 0, which is NaN.
        /// </summary>
        internal static double Mean(IEnumerable<double> numbers)
        {
            double result = 0;
            int count = 0;
            foreach (double number in numbers)
            {
                double n = number;
                result += n;
                ++count;
            }

            return result / count;
        }

        /// <summary>
        /// Divides by n, not n - 1. array2 must be at least as long as array1 because the loop
        /// indexes it by array1's positions.
        /// </summary>
        internal static double Covariance(double[] array1, double[] array2)
        {
            double average1 = Mean(array1);
            double average2 = Mean(array2);
            double result = 0;
            for (int i = 0; i < array1.Length; i++)
            {
                result += (array1[i] - average1) * (array2[i] - average2);
            }

            return result / (array1.Length);
        }

        /// <summary>
        /// Sample variance, dividing by n - 1. {1, 3} has mean 2 and gives 2 / 1 = 2; a single
        /// element gives 0 / 0, which is NaN.
        /// </summary>
        internal static double Variance(double[] numbers)
        {
            double average = Mean(numbers);
            double result = 0;

            foreach (double number in numbers)
            {
                double n = number;
                double dif = n - average;
                result += dif * dif;
            }

            return result / (numbers.Length - 1);
        }

        /// <summary>
        /// Sample variance of the pairwise differences about meanDifference, where the sumDel term
        /// corrects for a meanDifference that is not the exact mean. Differences {1, 3} give 2 with
        /// meanDifference 2 (sum 2, sumDel 0) and also with meanDifference 0 (sum 10, sumDel 4, (10
        /// - 16 / 2) / 1). At least two pairs are required.
        /// </summary>
        internal static double VarianceDifference(double[] sample1, double[] sample2, double meanDifference)
        {
            double sum = 0, sumDel = 0;
            int length = sample1.Length;
            if (length < 2 || length != sample2.Length)
                throw new ArgumentException("sample2");

            for (int iterator = 0; iterator < length; iterator++)
            {
                double element = sample1[iterator] - sample2[iterator];
                sum += (element - meanDifference) * (element - meanDifference);
                sumDel += element - meanDifference;
            }

            return (sum - sumDel * sumDel / length) / (length - 1);
        }

        internal static double StandardDeviation(double[] array)
        {
            return Math.Sqrt(Variance(array));
        }

        /// <summary>
        /// erf(x) = P(0.5, x^2) for x >= 0; erf is odd, so a negative x gives the negated value.
        /// </summary>
        public static double ErrorFunction(double x)
        {
            return Math.Sign(x) * RegularizedGammaP(0.5, x * x, 1E-15, 10000);
        }

        /// <summary>
        /// Lanczos form with g = 607/128. NaN or non-positive x gives NaN, and x = 1 gives a value
        /// near 0 because Gamma(1) = 1.
        /// </summary>
        public static double LogGamma(double x)
        {
            double result;
            if (Double.IsNaN(x) || (x <= 0.0))
            {
                result = Double.NaN;
            }
            else
            {
                const double g = 607.0 / 128.0;

                double sum = 0.0;
                for (int i = lanczos.Length - 1; i > 0; --i)
                {
                    sum += lanczos[i] / (x + i);
                }

                sum += lanczos[0];

                double tmp = x + g + .5;
                result = ((x + .5) * Math.Log(tmp)) - tmp +
                         HALF_LOG_2_PI + Math.Log(sum / x);
            }

            return result;
        }

        public static double RegularizedGammaP(double a, double x)
        {
            return RegularizedGammaP(a, x, DefaultEpsilon, 1000000);
        }

        /// <summary>
        /// For a &gt;= 1 and x &gt; a it returns 1 - Q. Otherwise it sums 1/a + x/(a(a+1)) + ...
        /// until a term falls to epsilon, then scales the sum by e^-x * x^a / Gamma(a). Reaching
        /// maxIterations throws ConvergenceException. For a = 1 and x = 0.5 the result is 1 -
        /// e^-0.5, about 0.393.
        /// </summary>
        public static double RegularizedGammaP(
            double a,
            double x,
            double epsilon,
            int maxIterations)
        {
            double ret;

            if (Double.IsNaN(a) || Double.IsNaN(x) || (a <= 0.0) || (x < 0.0))
            {
                ret = Double.NaN;
            }
            else if (x == 0.0)
            {
                ret = 0.0;
            }
            else if ((a >= 1.0) && (x > a))
            {
                ret = 1.0 - regularizedGammaQ(a, x, epsilon, maxIterations);
            }
            else
            {
                /* Series representation */
                double n = 0.0;
                double an = 1.0 / a;
                double sum = an;
                while ((Math.Abs(an) > epsilon) && (n < maxIterations))
                {
                    n++;
                    an *= x / (a + n);
                    sum += an;
                }

                if (n >= maxIterations)
                {
                    throw new ConvergenceException();
                }

                ret = Math.Exp(-x + (a * Math.Log(x)) - (LogGamma(a))) * sum;
            }

            return ret;
        }

        /// <summary>
        /// Handles the case directly only for a &gt;= 1 and x &gt;= a, using a continued fraction
        /// with terms 2n + 1 - a + xx and n(a - n). Every other valid case goes to 1 - P. P's
        /// series branch covers exactly those inputs, so neither function hands the same argument
        /// back.
        /// </summary>
        public static double regularizedGammaQ(
            double a,
            double x,
            double epsilon,
            int maxIterations)
        {
            double ret;

            if (Double.IsNaN(a) || Double.IsNaN(x) || (a <= 0.0) || (x < 0.0))
            {
                ret = Double.NaN;
            }
            else if (x == 0.0)
            {
                ret = 1.0;
            }
            else if ((x < a) || (a < 1.0))
            {
                ret = 1.0 - RegularizedGammaP(a, x, epsilon, maxIterations);
            }
            else
            {
                /* Continued fraction representation */
                GetFn getA = (n, xx) => (2.0 * n) + 1.0 - a + xx;
                GetFn getB = (n, xx) => n * (a - n);
                ContinuedFraction cf = new ContinuedFraction(getA, getB);
                ret = 1.0 / cf.Evaluate(x, epsilon, maxIterations);
                ret = Math.Exp(-x + (a * Math.Log(x)) - (LogGamma(a))) * ret;
            }

            return ret;
        }

        public static double RegularizedBeta(double x, double a, double b)
        {
            return RegularizedBeta(x, a, b, DefaultEpsilon, Int32.MaxValue);
        }

        /// <summary>
        /// Above x = (a + 1)/(a + b + 2) it applies I_x(a, b) = 1 - I_(1-x)(b, a). The reflected x
        /// then lies below the swapped threshold, so it recurses at most once. For a = 2, b = 3 and
        /// x = 0.6 (threshold 3/7) it evaluates 1 - I_0.4(3, 2), and 0.4 is below 4/7.
        /// </summary>
        public static double RegularizedBeta(
          double x,
          double a,
          double b,
          double epsilon,
          int maxIterations)
        {
            double ret;

            if (Double.IsNaN(x) || Double.IsNaN(a) || Double.IsNaN(b) ||
                (x < 0) || (x > 1) || (a <= 0.0) || (b <= 0.0))
            {
                ret = Double.NaN;
            }
            else if (x > ((a + 1.0) / (a + b + 2.0)))
            {
                ret = 1.0 - RegularizedBeta(1.0 - x, b, a, epsilon, maxIterations);
            }
            else
            {
                /* Continued fraction representation */
                GetFn getA = (n, xx) => 1.0;

                GetFn getB = (n, xx) =>
                    {
                        double I;

                        if ((n % 2) == 0)
                        {
                            I = n / 2.0;
                            return I * (b - I) * xx / ((a + (2.0 * I) - 1.0) * (a + (2.0 * I)));
                        }

                        I = (n - 1.0) / 2.0;
                        return -((a + I) * (a + b + I) * xx) / ((a + (2.0 * I)) * (a + (2.0 * I) + 1.0));
                    };

                ContinuedFraction cf = new ContinuedFraction(getA, getB);

                // The prefactor x^a (1 - x)^b / (a * B(a, b)) is built in log space and then
                // divided by the continued fraction.
                ret = Math.Exp(
                    (a * Math.Log(x)) +
                    (b * Math.Log(1.0 - x)) -
                    Math.Log(a) -
                    LogBeta(a, b, epsilon, maxIterations)) *
                    1.0 / cf.Evaluate(x, epsilon, maxIterations);
            }

            return ret;
        }

        /// <summary>
        /// Unlike the two-argument overload, invalid a or b give NaN here rather than 0.
        /// </summary>
        private static double LogBeta(
            double a,
            double b,
            double epsilon,
            int maxIterations)
        {
            if (Double.IsNaN(a) ||
                Double.IsNaN(b) ||
                (a <= 0.0) ||
                (b <= 0.0))
            {
                return Double.NaN;
            }

            return LogGamma(a) + LogGamma(b) - LogGamma(a + b);
        }

        /// <summary>
        /// x at or below 0 gives 0, x at or above 1 gives 1, and invalid p or q give 0. Otherwise
        /// the result is x^p (1 - x)^q / B(p, q) times BetaFraction. Above the same (p + 1)/(p + q
        /// + 2) threshold as RegularizedBeta, it uses the reflected form 1 - I_(1-x)(q, p).
        /// </summary>
        public static double IncompleteBeta(double x, double p, double q)
        {
            if (x <= 0.0)
            {
                return 0.0;
            }

            if (x >= 1.0)
            {
                return 1.0;
            }

            if ((p <= 0.0) || (q <= 0.0) || ((p + q) > LogGammaXMaxValue))
            {
                return 0.0;
            }

            double beta_gam = Math.Exp(-LogBeta(p, q) + (p * Math.Log(x)) + (q * Math.Log(1.0 - x)));

            if (x < ((p + 1.0) / (p + q + 2.0)))
            {
                return beta_gam * BetaFraction(x, p, q) / p;
            }

            return 1.0 - (beta_gam * BetaFraction(1 - x, q, p) / q);
        }

        /// <summary>
        /// Evaluates the continued fraction as a running product, with bz and bm tracking the two
        /// ratios. Each pass folds in one even-indexed and one odd-indexed coefficient. bp starts
        /// at 0, so at least one pass runs. The loop ends after MaxIterations passes or once the
        /// odd step's factor bp is within Precision of 1.
        /// </summary>
        private static double BetaFraction(double x, double p, double q)
        {
            double bm = 1.0;
            double bz = 1.0 - (((p + q) * x) / (p + 1.0));
            if (Math.Abs(bz) < XMININ)
            {
                bz = XMININ;
            }

            bz = 1.0 / bz;
            double bpm1 = bz;

            double am, aold, bp, ap;
            double az = 1.0;

            int mFirst = 1;
            bp = 0;
            while (mFirst <= MaxIterations && Math.Abs(bp - 1.0) > Precision)
            {
                int doubleM = 2 * mFirst;
                am = (mFirst * (q - mFirst) * x) / ((p + doubleM - 1.0) * (p + doubleM));

                bz = 1.0 + (am * bz);
                if (Math.Abs(bz) < XMININ)
                {
                    bz = XMININ;
                }

                bz = 1.0 / (bz);
                bm = 1.0 + (am / bm);
                if (Math.Abs(bm) < XMININ)
                {
                    bm = XMININ;
                }

                bpm1 *= bz * bm;
                am = -((p + mFirst) * (p + q + mFirst) * x) / ((p + doubleM) * (p + 1.0 + doubleM));

                bz = 1.0 + (am * bz);
                if (Math.Abs(bz) < XMININ)
                {
                    bz = XMININ;
                }

                bz = 1.0 / bz;
                bm = 1.0 + (am / bm);
                if (Math.Abs(bm) < XMININ)
                {
                    bm = XMININ;
                }

                bp = bz * bm;
                bpm1 *= bp;
                mFirst++;
            }

            return bpm1;
        }

        /// <summary>
        /// Returns 0 rather than NaN for non-positive p or q, or for a sum above LogGammaXMaxValue.
        /// </summary>
        internal static double LogBeta(double p, double q)
        {
            if (p <= 0.0 || q <= 0.0 || (p + q) > LogGammaXMaxValue)
            {
                return 0.0;
            }

            return LogGamma(p) + LogGamma(q) - LogGamma(p + q);
        }

        /// <summary>
        /// Rounds the exponentiated log coefficient to the nearest whole number, so C(5, 2) comes
        /// back from ln 10 as 10.
        /// </summary>
        public static double BinomialCoefficientDouble(int n, int k)
        {
            return Math.Floor(Math.Exp(BinomialCoefficientLog(n, k)) + 0.5);
        }

        /// <summary>
        /// Sums ln i for i from k + 1 to n, then subtracts ln (n - k)!. For n = 5 and k = 2: ln 3 +
        /// ln 4 + ln 5 - (ln 2 + ln 3) = ln 60 - ln 6 = ln 10. The cost grows linearly with n.
        /// </summary>
        public static double BinomialCoefficientLog(int n, int k)
        {
            if (n < k)
            {
                throw new ArgumentOutOfRangeException("n < k");
            }

            if (n < 0)
            {
                throw new ArgumentOutOfRangeException("n");
            }

            if ((n == k) || (k == 0))
            {
                return 0;
            }

            if ((k == 1) || (k == (n - 1)))
            {
                return Math.Log(n);
            }

            double result = 0;
            for (int i = (k + 1); i <= n; i++)
            {
                result += Math.Log(i);
            }

            for (int i = 2; i <= (n - k); i++)
            {
                result -= Math.Log(i);
            }

            return result;
        }

        /// <summary>
        /// Rounds exp(FactorialLog(n)) to the nearest whole number, so n = 5 gives 120.
        /// </summary>
        public static double FactorialDouble(int n)
        {
            if (n < 0)
            {
                throw new ArgumentOutOfRangeException("n");
            }

            return Math.Floor(Math.Exp(FactorialLog(n)) + 0.5);
        }

        // Computes the natural logarithm of n factorial. n! = gamma(n+1).
        // n>=0
        public static double FactorialLog(int n)
        {
            if (n < 0)
            {
                throw new ArgumentOutOfRangeException("n");
            }

            // The loop starts at 2, so n = 0 and n = 1 both give ln 1 = 0. The cost is linear in
            // n.
            double f = 0.0;
            for (int i = 2; i <= n; i++)
            {
                f += Math.Log(i);
            }

            return f;
        }
    }
}
