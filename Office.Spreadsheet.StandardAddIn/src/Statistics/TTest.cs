/*
 * Computes two-tailed p-values for paired, equal-variance and unequal-variance Student t-tests.
 * Each public method gets means, variances and sample sizes through Statistician. A private helper
 * then forms the t statistic and degrees of freedom. It returns 1 minus the TDistribution
 * probability between -|t| and |t|.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics {
  using System;

  /// <summary>
  /// Calculates the significance of the difference between two sets
  /// of values (or "samples")
  /// </summary>
  class TTest {
    #region methods

    /// <summary>
    /// The paired test uses mu 0 and n = sample1.Length, so tTest applies n - 1 degrees of freedom.
    /// </summary>
    public double PairedTTest(double[] sample1, double[] sample2) {
      double meanDifference = Statistician.MeanDifference(sample1, sample2);
      return tTest(meanDifference, 0, Statistician.VarianceDifference(sample1, sample2, meanDifference), sample1.Length);
    }

    public double HomoScedasticTTest(double[] sample1, double[] sample2) {
      // Each sample needs two or more values, so every n - 1 stays positive.
      if (sample1 == null || sample2 == null || System.Math.Min(sample1.Length, sample2.Length) < 2) {
        throw new ArgumentException("insufficient data");
      }
      return HomoScedasticTTest(Statistician.Mean(sample1), Statistician.Mean(sample2), Statistician.Variance(sample1), Statistician.Variance(sample2), sample1.Length, sample2.Length);
    }

    public double HeteroScedasticTTest(double[] sample1, double[] sample2) {
      if (sample1 == null || sample2 == null || System.Math.Min(sample1.Length, sample2.Length) < 2) {
        throw new ArgumentException("insufficient data");
      }
      return HeteroScedasticTTest(Statistician.Mean(sample1), Statistician.Mean(sample2), Statistician.Variance(sample1), Statistician.Variance(sample2), sample1.Length, sample2.Length);
    }

    static double t(double m, double mu, double v, double n) {
      // A zero variance or sample size is reported as an ErrorException carrying Errors.DivError.
      if (v == 0)
        throw new Spreadsheet.Extensibility.ErrorException(Errors.DivError);
      if (n == 0)
        throw new Spreadsheet.Extensibility.ErrorException(Errors.DivError);
      return (m - mu) / System.Math.Sqrt(v / n);
    }

    static double homoScedasticT(double m1, double m2, double v1, double v2, double n1, double n2) {
      // Pools the variances weighted by n - 1 each, e.g. n1 = n2 = 5 with v1 = 2 and v2 = 4 gives
      // (8 + 16) / 8 = 3.
      double pooledVariance = ((n1 - 1) * v1 + (n2 - 1) * v2) / (n1 + n2 - 2);
      return (m1 - m2) / System.Math.Sqrt(pooledVariance * (1.0 / n1 + 1.0 / n2));
    }

    static double heteroScedasticT(double m1, double m2, double v1, double v2, double n1, double n2) {
      return (m1 - m2) / System.Math.Sqrt(v1 / n1 + v2 / n2);
    }

    static double tTest(double m, double mu, double v, double n) {
      double absT = System.Math.Abs(t(m, mu, v, n));
      TDistribution dist = new TDistribution(n - 1);
      // One minus the central probability is the two-tailed p-value, about 0.05 when |t| sits at
      // the 97.5th percentile.
      return 1.0 - dist.CumulativeProbability(-absT, absT);
    }

    static double HomoScedasticTTest(double m1, double m2, double v1, double v2, double n1, double n2) {
      double t1 = System.Math.Abs(homoScedasticT(m1, m2, v1, v2, n1, n2));
      double df = n1 + n2 - 2;
      TDistribution dist = new TDistribution(df);
      return 1.0 - dist.CumulativeProbability(-t1, t1);
    }

    static double HeteroScedasticTTest(double m1, double m2, double v1, double v2, double n1, double n2) {
      double t1 = System.Math.Abs(heteroScedasticT(m1, m2, v1, v2, n1, n2));
      // Welch-Satterthwaite degrees of freedom, usually fractional: with v1/n1 = 1, v2/n2 = 1, n1
      // = 4 and n2 = 9 it gives 4 / (1/3 + 1/8), about 8.73.
      double df = v1 / n1 + v2 / n2;
      df *= df;
      double t2nd = (v1 / n1) * (v1 / n1) / (n1 - 1) + (v2 / n2) * (v2 / n2) / (n2 - 1);
      double df_final = df / t2nd;
      TDistribution dist = new TDistribution(df_final);
      return 1.0 - dist.CumulativeProbability(-t1, t1);
    }

    #endregion
  }
}
