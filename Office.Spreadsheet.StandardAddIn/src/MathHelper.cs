/*
 * Computes (1 + x) raised to y, using Math.Pow when |x| exceeds 0.5 and Exp(y * Log(1 + x))
 * otherwise.
 */
namespace Office.Spreadsheet.StandardAddIn
{
    using System;

    internal static class MathHelper
    {
        internal static double XPlus1PowerY(double x, double y)
        {
            if (Math.Abs(x) > 0.5)
            {
                return Math.Pow(x + 1, y);
            }
            else
            {
                return Math.Exp(y * Math.Log(x + 1));
            }
        }

        /// <summary>
        /// For x = 0.1 and y = 2 this gives 1.21 - 1 = 0.21.
        /// </summary>
        internal static double XPlus1PowerYMinus1(double x, double y)
        {
            return XPlus1PowerY(x, y) - 1;
        }
    }
}
