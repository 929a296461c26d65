/*
 * Finds a root of a one-variable function inside a bracketing interval. Solver holds the function,
 * the accuracy and iteration settings seeded from the constructor defaults, and the last result.
 * Solve first clears the result, and setResult stores the root and iteration count when a stopping
 * test passes. BrentSolver mixes secant steps, inverse quadratic interpolation and bisection. Its
 * defaults are a limit of 100 iterations and an absolute accuracy of 1e-06.
 */
using System;

namespace Office.Spreadsheet.StandardAddIn.Statistics {
  abstract class Solver {
    #region Protected fields

    protected double relativeAccuracy;
    protected double absoluteAccuracy;

    protected double defaultAbsoluteAccuracy;
    protected double defaultFunctionValueAccuracy;
    protected int defaultMaximalIterationCount;
    protected double defaultRelativeAccuracy;

    internal DoubleFunction f;
    protected double functionValueAccuracy;

    protected int IterationCount;
    internal int maximalIterationCount;
    protected double Result;
    protected bool resultComputed;

    #endregion

    #region Constructors

    protected Solver(DoubleFunction f, int defaultMaximalIterationCount, double defaultAbsoluteAccuracy) {
      if (f == null)
        throw new ArgumentNullException("f");
      this.f = f;
      this.defaultAbsoluteAccuracy = defaultAbsoluteAccuracy;
      this.defaultRelativeAccuracy = 1.0E-14;
      this.defaultFunctionValueAccuracy = 1.0E-15;

      this.absoluteAccuracy = defaultAbsoluteAccuracy;
      this.relativeAccuracy = defaultRelativeAccuracy;
      this.functionValueAccuracy = defaultFunctionValueAccuracy;
      this.defaultMaximalIterationCount = defaultMaximalIterationCount;
      this.maximalIterationCount = defaultMaximalIterationCount;
    }

    #endregion

    #region Properties

    public double AbsoluteAccuracy {
      get { return absoluteAccuracy; }
      set { absoluteAccuracy = value; }
    }

    public int MaximalIterationCount {
      get { return maximalIterationCount; }
      set { maximalIterationCount = value; }
    }
    #endregion
    /// <summary>
    /// This method takes care of setting the Result, IterationCount and
    /// resultComputed attribute. Call this method to return
    /// a result.
    /// </summary>
    protected void setResult(double result, int iterationCount) {
      this.Result = result;
      this.IterationCount = iterationCount;
      this.resultComputed = true;
    }
    protected void clearResult() {
      this.resultComputed = false;
    }

    /// <summary>
    /// True only when the endpoint values have strictly opposite signs; a zero at either end gives
    /// false.
    /// </summary>
    protected static bool isBracketing(double lower, double upper, DoubleFunction f) {
      double fLower = f(lower);
      double fUpper = f(upper);
      return (fLower > 0.0 && fUpper < 0.0 || fLower < 0.0 && fUpper > 0.0);
    }

    protected static void verifyInterval(double lower, double upper) {
      if (lower >= upper)
        throw new ArgumentOutOfRangeException("lower >= upper");
    }

    #region Solve methods
    public abstract double Solve(double min, double max);
    public abstract double Solve(double min, double max, double startValue);
    #endregion

  }

  class BrentSolver : Solver {

    #region Constructors
    public BrentSolver(DoubleFunction f)
      : base(f, 100, 1E-06) {
    }
    #endregion

    #region Overrides

    /// <summary>
    /// The start value is ignored; the search uses only the interval.
    /// </summary>
    public override double Solve(double min, double max, double initial) {
      return Solve(min, max);
    }

    public override double Solve(double min, double max) {
      this.clearResult();
      Solver.verifyInterval(min, max);

      double a = min, b = max;
      double fA = f(a), fB = f(b);

      // Requires a sign change between the endpoints; a zero at an endpoint also fails this test.
      if (fA * fB >= 0)
        throw new ArgumentOutOfRangeException("y0 * y1 >= 0");

      // c is the contrapoint, kept with the opposite sign to b so the root stays between them; m
      // holds the previous step size.
      double c = a;
      double fC = fA;
      double d = b - a;
      double m = d;

      for (int i = 0; i < this.maximalIterationCount; i++) {
        // Swaps so that b is the endpoint with the smaller |f|, the current best estimate.
        if (System.Math.Abs(fC) < System.Math.Abs(fB)) {
          a = b;
          b = c;
          c = a;
          fA = fB;
          fB = fC;
          fC = fA;
        }

        if (System.Math.Abs(fB) <= this.functionValueAccuracy) {
          this.setResult(b, i);
          return this.Result;
        }
        // Example: with b = 2 the tolerance is max(1e-14*2, 1e-6) = 1e-6.
        double tolerance = System.Math.Max(this.relativeAccuracy * System.Math.Abs(b), this.absoluteAccuracy);

        double discretizationInterval = c - b;
        if (System.Math.Abs(discretizationInterval) <= tolerance) {
          this.setResult(b, i);
          return this.Result;
        }
        // Bisects when the last step was already within tolerance or when |f| did not shrink from
        // a to b.
        if (System.Math.Abs(m) < tolerance || System.Math.Abs(fA) <= System.Math.Abs(fB)) {
          d = 0.5 * discretizationInterval;
          m = d;
        } else {
          double p, q;

          double s = fB / fA;

          if (a == c) {
            // linear interpolation
            p = discretizationInterval * s;
            q = 1.0 - s;
          } else {
            // inverse quadratic interpolation
            double r = fA / fC, e = fB / fC;
            p = s * (discretizationInterval * r * (r - e) - (b - a) * (e - 1.0));
            q = (r - 1.0) * (e - 1.0) * (s - 1.0);
          }

          if (p > 0.0)
            q = -q;
          else
            p = -p;

          // The interpolated step is accepted only if it lands within three quarters of the way
          // toward c and is under half the previous step; otherwise the step bisects.
          if (2.0 * p >= 1.5 * discretizationInterval * q - System.Math.Abs(tolerance * q) || p >= System.Math.Abs(0.5 * m * q)) {
            // bisection
            d = 0.5 * discretizationInterval;
            m = d;
          } else {
            m = d;
            d = p / q;
          }  // if (2*p...

        }
        a = b;
        fA = fB;
        // A step shorter than the tolerance is replaced by half a tolerance toward c, so b still
        // moves.
        if (System.Math.Abs(d) > tolerance)
          b += d;
        else if (discretizationInterval > 0)
          b = b + 0.5 * tolerance;
        else if (discretizationInterval <= 0)
          b = b - 0.5 * tolerance;
        fB = f(b);
        // If the new b has the same sign as c, c is reset to the old b, restoring the sign change.
        if (((fB > 0.0) && (fC > 0.0)) || ((fB <= 0.0) && (fC <= 0.0))) {
          // rename points
          c = a;
          fC = fA;
          d = b - a;
          m = d;
        }

      }
      // Reached only after maximalIterationCount iterations without meeting either stopping test.
      throw new ConvergenceException();
    }
    #endregion
  }
}
