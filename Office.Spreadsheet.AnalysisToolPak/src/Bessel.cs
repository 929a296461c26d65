/*
 * Evaluates Bessel functions of the first (J) and second (Y) kind for real x. Orders 0 and 1 use a
 * ratio of polynomials in x squared below 8. From 8 up they use an asymptotic cosine/sine form in
 * z = 8/x with a square-root decay. The Y functions add a logarithmic term built from the matching
 * J function. Higher orders come from recurrence on orders 0 and 1, and BesselJ switches to a
 * rescaled downward recurrence when the order is not below |x|.
 */
using System;

class Bessel
{
    #region J0
    /// <summary>
    /// Bessel function of the first type, nulltes order.
    /// </summary>
    public static double BesselJ0(double x)
    {
        double r = 0;
        double ax;
        // J0 is even, so the large branch works only on |x| while the small branch needs only x
        // squared.
        if ((ax = Math.Abs(x)) < 8.0)
        {
            double xx2 = x * x;
            double p = 57568490574.0 + xx2 * (-13362590354.0 + xx2 * (651619640.7
                + xx2 * (-11214424.18 + xx2 * (77392.33017 + xx2 * (-184.9052456)))));
            double q = 57568490411.0 + xx2 * (1029532985.0 + xx2 * (9494680.718
                + xx2 * (59272.64853 + xx2 * (267.8532712 + xx2 * 1.0))));
            r = p / q;
        }
        else
        {
            double z = 8.0 / ax;
            double y = z * z;
            double xx = ax - 0.785398164;
            double p0 = 1.0 + y * (-0.1098628627e-2 + y * (0.2734510407e-4
                + y * (-0.2073370639e-5 + y * 0.2093887211e-6)));
            double q0 = -0.1562499995e-1 + y * (0.1430488765e-3 + y * (-0.6911147651e-5
                + y * (0.7621095161e-6 - y * 0.934945152e-7)));
            r = Math.Sqrt(0.636619772 / ax) * (Math.Cos(xx) * p0 - z * Math.Sin(xx) * q0);
        }
        return r;
    }

    #endregion
    #region Y0

    /// <summary>
    /// Bessel function of the second type, null order.
    /// </summary>
    public static double BesselY0(double x)
    {
        double r = 0;
        if (x < 8.0)
        {
            double y = x * x;
            double p = -2957821389.0 + y * (7062834065.0 + y * (-512359803.6
                + y * (10879881.29 + y * (-86327.92757 + y * 228.4622733))));
            double q = 40076544269.0 + y * (745249964.8 + y * (7189466.438
                + y * (47447.26470 + y * (226.1030244 + y * (1.0)))));

            // Small-x Y0 is the rational part plus a log term scaled by J0 at the same x, which is
            // why BesselJ0 is called here.
            r = (p / q) + 0.636619772 * BesselJ0(x) * Math.Log(x);
        }
        else
        {
            double z = 8.0 / x;
            double y2 = z * z;
            double xx = x - 0.785398164;
            double p0 = 1.0 + y2 * (-0.1098628627e-2 + y2 * (0.2734510407e-4
                + y2 * (-0.2073370639e-5 + y2 * 0.2093887211e-6)));
            double q0 = -0.1562499995e-1 + y2 * (0.1430488765e-3 + y2 * (-0.6911147651e-5
                + y2 * (0.7621095161e-6 + y2 * (-0.934945152e-7))));
            // Reuses J0's p0 and q0 polynomials; only the roles of sine and cosine change, with a
            // plus sign between them.
            r = Math.Sqrt(0.636619772 / x) * (Math.Sin(xx) * p0 + z * Math.Cos(xx) * q0);
        }
        return r;
    }
    #endregion

    #region J1

    /// <summary>
    /// Bessel function of the first type, first order.
    /// </summary>
    public static double BesselJ1(double x)
    {
        double r = 0;
        double ax;
        if ((ax = Math.Abs(x)) < 8.0)
        {
            double y = x * x;
            // J1 is odd: the polynomial is multiplied by x here, and the large branch computes
            // from |x| and restores the sign afterwards.
            double p = x * (72362614232.0 + y * (-7895059235.0 + y * (242396853.1
                + y * (-2972611.439 + y * (15704.48260 + y * (-30.16036606))))));
            double q = 144725228442.0 + y * (2300535178.0 + y * (18583304.74
                + y * (99447.43394 + y * (376.9991397 + y * 1.0))));
            r = p / q;
        }
        else
        {
            double z = 8.0 / ax;
            double y = z * z;
            double xx = ax - 2.356194491;
            double p0 = 1.0 + y * (0.183105e-2 + y * (-0.3516396496e-4
               + y * (0.2457520174e-5 + y * (-0.240337019e-6))));
            double q0 = 0.04687499995 + y * (-0.2002690873e-3 + y * (0.8449199096e-5
                + y * (-0.88228987e-6 + y * 0.105787412e-6)));
            double ans = Math.Sqrt(0.636619772 / ax) * (Math.Cos(xx) * p0
                - z * Math.Sin(xx) * q0);
            r = (x < 0.0 ? -ans : ans);
        }
        return r;
    }
    #endregion

    #region Y1
    /// <summary>
    /// Bessel function of the second type, first order.
    /// </summary>
    public static double BesselY1(double x)
    {
        double r = 0;
        if (x < 8.0)
        {
            double y = x * x;
            double p = x * (-0.4900604943e13 + y * (0.1275274390e13
                + y * (-0.5153438139e11 + y * (0.7349264551e9
                + y * (-0.4237922726e7 + y * 0.8511937935e4)))));
            double q = 0.2499580570e14 + y * (0.4244419664e12 + y * (0.3733650367e10
                + y * (0.2245904002e8 + y * (0.1020426050e6 + y * (0.3549632885e3
                + y)))));
            // Small-x Y1 adds J1 times log x, minus 1/x, to the rational part.
            r = (p / q) + 0.636619772 * (BesselJ1(x) * Math.Log(x) - 1.0 / x);
        }
        else
        {
            double z = 8.0 / x;
            double y = z * z;
            double xx = x - 2.356194491;
            double p0 = 1.0 + y * (0.183105e-2 + y * (-0.3516396496e-4
                + y * (0.2457520174e-5 + y * (-0.240337019e-6))));
            double q0 = 0.04687499995 + y * (-0.2002690873e-3 + y * (0.8449199096e-5
                + y * (-0.88228987e-6 + y * 0.105787412e-6)));
            r = Math.Sqrt(0.636619772 / x) * (Math.Sin(xx) * p0 + z * Math.Cos(xx) * q0);

        }
        return r;
    }
    #endregion

    #region Y n

    /// <summary>
    /// Orders 0 and 1 go straight to BesselY0/BesselY1, and higher orders climb with Y(j+1) =
    /// (2j/x)·Y(j) − Y(j−1). For n = 2 and x = 2 the loop runs once, giving 1·Y1(2) − Y0(2).
    /// </summary>
    public static double BesselY(double x, int n)
    {
        if (n == 0)
            return BesselY0(x);
        if (n == 1)
            return BesselY1(x);

        // This check comes after the order 0 and 1 returns, so it applies only to orders of 2 and
        // up.
        if (x <= 0)
            throw new ArgumentException("x");

        double tox = 2.0 / x;
        double bym = BesselY1(x);
        double by0 = BesselY0(x);
        for (int j = 1; j < n; j++)
        {
            double Byp = j * tox * bym - by0;
            by0 = bym;
            bym = Byp;
        }
        return bym;
    }
    #endregion

    #region J n

    /// <summary>
    /// IACC sets how far above n the downward recurrence starts, BIGNO is the size at which running
    /// values are rescaled, and BIGNI is the factor they are scaled by.
    /// </summary>
    private const int IACC = 40;
    private const double BIGNO = 1.0e10;
    private const double BIGNI = 1.0e-10;
    public static double BesselJ(double x, int n)
    {
        // Returns 0 for every nonzero order at x = 0; order 0 is handled by BesselJ0.
        if (x == 0 && n != 0)
            return 0;

        if (n == 0)
            return BesselJ0(x);
        if (n == 1)
            return BesselJ1(x);

        double ans = 0;
        // When |x| is larger than n, the code climbs upward from J0 and J1 with the same
        // recurrence BesselY uses; the sign for negative x is fixed at the end.
        if (Math.Abs(x) > n)
        {
            double tox = 2.0 / Math.Abs(x);
            double bjm = BesselJ0(Math.Abs(x));
            double bj = BesselJ1(Math.Abs(x));
            for (int j = 1; j < n; j++)
            {
                double Bjp = j * tox * bj - bjm;
                bjm = bj;
                bj = Bjp;
            }
            ans = bj;
        }
        else
        {
            double tox = 2.0 / Math.Abs(x);
            // The start order m is n·floor(sqrt(40n)), rounded down to even: n = 3 gives
            // floor(sqrt(120)) = 10, so m = 30, and n = 2 gives 2·8 = 16.
            int m = 2 * ((n * (int)Math.Floor(Math.Sqrt(1.0 * (IACC * n)))) / 2);
            double jsum = 0.0;
            double sum = 0.0;
            double bjp = 0.0;
            double bj = 0.0;
            double bjm = 1.0;
            // Descends from order m with arbitrary seeds 1 and 0, so every value is only
            // proportional to the true J. After each step bjp holds order j and bjm holds order j
            // − 1, which is why ans takes bjp when j equals n.
            for (int j = m; j > 0; j--)
            {
                double Bjm = j * tox * bjm - bjp;
                bjp = bjm;
                bjm = Bjm;

                // All running quantities are scaled together, keeping their ratios, so the final
                // ans/sum division is unaffected.
                if (Math.Abs(bjm) > BIGNO)
                {
                    bjm *= BIGNI;
                    bjp *= BIGNI;
                    ans *= BIGNI;
                    sum *= BIGNI;
                }

                // jsum toggles between 0 and 1 so that sum collects only the even orders, ending
                // with J0 on the last pass (j = 1).
                if (jsum != 0.0)
                    sum += bjm;
                jsum = 1.0 - jsum;
                if (j == n)
                    ans = bjp;
            }

            // 2·sum − J0 equals J0 + 2·(J2 + J4 + …), which is 1 for the exact functions, so
            // dividing by it removes the unknown scale of the seeded recurrence.
            sum = 2.0 * sum - bjm;

            ans = ans / sum;
        }
        // J of odd order is odd in x, so the magnitude computed from |x| has its sign flipped for
        // negative x.
        if ((x < 0.0) && ((n % 2) == 1))
            ans = -ans;
        return ans;
    }
    #endregion

}
