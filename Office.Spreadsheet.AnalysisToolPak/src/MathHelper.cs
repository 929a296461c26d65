/*
 * Computes (1 + x)^y. Math.Pow is used when |x| > 0.5, otherwise exp(y·ln(1 + x)). The second
 * method subtracts 1 from that result.
 */
using System;

namespace Office.Spreadsheet.AnalysisToolPak
{
    internal static class MathHelper
    {
        internal static double XPlus1PowerY(double x, double y)
        {
            if (Math.Abs(x) > 0.5)
            {
                return Math.Pow(x + 1, y);
            }
            return Math.Exp(y*Math.Log(x + 1));
        }

        internal static double XPlus1PowerYMinus1(double x, double y)
        {
            return XPlus1PowerY(x, y) - 1;
        }
    }
}
