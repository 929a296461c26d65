/*
 * Evaluates a continued fraction whose n-th terms come from the getA and getB callbacks, using the
 * three-term recurrence for numerators p and denominators q. Each step forms the next convergent
 * p/q. The loop stops once that convergent differs from the previous one by a relative amount no
 * larger than epsilon. Reaching maxIterations throws ConvergenceException.
 */
namespace Office.Spreadsheet.StandardAddIn.Statistics {
  using System;

  class ContinuedFraction {

    private static readonly double DefaultEpsilon = 10E-9;

    private readonly GetFn getA;
    private readonly GetFn getB;

    public ContinuedFraction(GetFn getA, GetFn getB) {
      this.getA = getA;
      this.getB = getB;
    }

    public double Evaluate(double x) {
      return Evaluate(x, DefaultEpsilon, Int32.MaxValue);
    }

    public double Evaluate(double x, double epsilon) {
      return Evaluate(x, epsilon, Int32.MaxValue);
    }

    public double evaluate(double x, int maxIterations) {
      return Evaluate(x, DefaultEpsilon, maxIterations);
    }

    public double Evaluate(double x, double epsilon, int maxIterations) {
      double p0 = 1.0;
      double p1 = getA.Invoke(0, x);
      double q0 = 0.0;
      double q1 = 1.0;
      double relativeError = p1 / q1;
      int n = 0;
      double fHi = double.MaxValue;

      while (n < maxIterations && (fHi > epsilon)) {
        n++;

        double a = getA.Invoke(n, x);
        double b = getB.Invoke(n, x);
        // Recurrence p_n = a_n*p_(n-1) + b_n*p_(n-2), and likewise for q.
        double p2 = a * p1 + b * p0;
        double q2 = a * q1 + b * q0;

        // On overflow the new terms are recomputed divided by a, or by b when a is zero, which
        // leaves the ratio p2/q2 unchanged; when both are zero it throws.
        if (double.IsInfinity(p2) || double.IsInfinity(q2)) {
          // need to scale
          if (a != 0.0) {
            p2 = p1 + b / a * p0;
            q2 = q1 + b / a * q0;
          } else if (b != 0.0) {
            p2 = a / b * p1 + p0;
            q2 = a / b * q1 + q0;
          } else {
            throw new ConvergenceException();
          }
        }

        double r = p2 / q2;

        // Relative change of the convergent, e.g. 1.5 after 1.4 gives about 0.071.
        fHi = System.Math.Abs(r / relativeError - 1.0);

        // save state
        relativeError = p2 / q2;
        p0 = p1;
        p1 = p2;
        q0 = q1;
        q1 = q2;
      }

      if (n >= maxIterations)
        throw new ConvergenceException();

      return relativeError;
    }
  }
}
