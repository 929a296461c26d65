/*
 * Fits a least-squares line y = Intercept + Slope*x from sums of centered products computed once
 * in the constructor; Correlation reuses the same sums.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics {
  using System;
  using System.Collections.Generic;

  class Regression {
    private readonly double _intercept;
    private readonly int count;
    private readonly double sumXX;
    private readonly double sumXY;
    private readonly double sumYY;
    private readonly double xMean;
    private readonly double yMean;


    public Regression(IList<double> xx, IList<double> yy) {
      xMean = Statistician.Mean(xx);
      yMean = Statistician.Mean(yy);

      // Only xx.Count pairs are read, so yy needs at least as many items.
      count = xx.Count;

      for (int i = 0; i < count; i++) {
        double diffToXMean = xx[i] - xMean;
        double diffToYMean = yy[i] - yMean;

        sumXX += diffToXMean * diffToXMean;
        sumYY += diffToYMean * diffToYMean;
        sumXY += diffToXMean * diffToYMean;
      }

      // Slope is read here after the sums are filled, so the order matters. For example, x 1, 2, 3
      // and y 2, 4, 6 give slope 4/2 = 2 and intercept 4 - 2*2 = 0.
      _intercept = yMean - Slope * xMean;
    }

    public double Intercept { get { return _intercept; } }

    public double Slope {
      get {
        if (count < 2)
          return Double.NaN;

        // Fewer than two points give NaN.
        return sumXY / sumXX;
      }
    }

    internal double Correlation {
      get {
        return sumXY / (System.Math.Sqrt(sumXX * sumYY));
      }
    }
  }
}
