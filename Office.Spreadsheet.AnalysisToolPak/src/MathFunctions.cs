/*
 * Math functions for the spreadsheet. Some of them throw exceptions on bad input, while Quotient
 * and RandBetween return error objects. GCD and Lcm build on the Euclid step GCDImp. MultiNomial
 * interleaves factors from EnumerableHelper sequences.
 */
using System;
using System.Collections.Generic;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.AnalysisToolPak
{
    [AddInFunctions]
    internal class MathFunctions
    {
        /// <summary>
        /// Double factorial, recursing down by 2 until the truncated value is 2 or less. Example: 5
        /// gives 5 × 3 × 1 = 15 and 6 gives 6 × 4 × 2 = 48.
        /// </summary>
        public static double FactDouble(double number)
        {
            var intNumber = (int)number;
            if (intNumber < 0)
                throw new NotSupportedException();
            switch (intNumber)
            {
                case 0:
                    return 1;
                case 1:
                    return 1;
                case 2:
                    return 2;
                default:
                    return FactDouble(number - 2) * number;
            }
        }

        /// <summary>
        /// Sorts in place, which changes the caller's array when one is passed directly. If the gcd
        /// of the two smallest values divides every value, it is the result; otherwise the call
        /// repeats with that gcd in place of both. Example: 12, 18, 8 → gcd 4 does not divide 18 →
        /// GCD(4, 18) = 2.
        /// </summary>
        public static int GCD(params int[] numbers)
        {
            if (numbers.Length == 0)
                throw new NotSupportedException();
            if (numbers.Length == 1)
                return numbers[0];
            Array.Sort(numbers);
            int g = GCDImp(numbers[0], numbers[1]);
            if (numbers.Length == 2)
                return g;
            bool x = true;
            foreach (int j in numbers)
            {
                if (j % g != 0d)
                {
                    x = false;
                    break;
                }
            }
            if (x)
                return g;
            var newNumbers = new int[numbers.Length-1];
            for (int i = 1; i < numbers.Length; i++)
                newNumbers[i-1] = numbers[i];
            newNumbers[0] = g;
            return GCD(newNumbers);
        }

        private static int GCDImp(int a, int b)
        {
            int small, big;
            if (a < b)
            {
                small = a;
                big = b;
            }
            else
            {
                small = b;
                big = a;
            }

            // Repeats with the remainder until it divides evenly.
            return big % small == 0 ? small : GCDImp(small, big % small);
        }

        /// <summary>
        /// Builds a running lcm, dividing by the gcd before multiplying. Example: 4, 6 gives 1 → 4
        /// → 4/2 × 6 = 12. Any value below 1 makes the result 1.
        /// </summary>
        public static int Lcm([IgnoreStrings][IgnoreNulls][IgnoreBooleans] params double[] numbers)
        {
            int t = 1;
            foreach (var number in numbers)
            {
                int n = (int)Math.Floor(number);
                if (n <= 0)
                    return 1;
                t /= GCDImp(t, n);
                t *= n;
            }
            return t;
        }

        public static double MRound(double number, double multiple)
        {
            if (multiple < 0)
                throw new ErrorException(Errors.NumError);
            // Math.Round rounds halves to even, so 12.5 with multiple 5 gives 2 × 5 = 10.
            return multiple == 0 ? 0 : multiple * Math.Round(number / multiple);
        }

        /// <summary>
        /// Computes (sum)! divided by the product of each n!. Both stacks hold the factors 1..n,
        /// and the loop multiplies while the result is below 1 in magnitude and divides otherwise,
        /// which keeps it small. Example: 2 and 1 give 1·2·3/(1·2·1) = 3.
        /// </summary>
        public static double MultiNomial([IgnoreBooleans][IgnoreStrings][IgnoreNulls] double[] numbers)
        {
            double factorNumbers = 0;
            foreach (var number in numbers)
                factorNumbers += number;
            var factorial = new Stack<double>(EnumerableHelper.GetFactorialNumbers(factorNumbers));
            var product = new Stack<double>(EnumerableHelper.Union(EnumerableHelper.Select(numbers, n => EnumerableHelper.GetFactorialNumbers(n))));

            double results = 1;
            while (factorial.Count > 0 || product.Count > 0)
            {
                if (product.Count == 0)
                    results *= factorial.Pop();
                else if (factorial.Count == 0)
                    results /= product.Pop();
                else if (Math.Abs(results) < 1)
                    results *= factorial.Pop();
                else
                    results /= product.Pop();
            }
            return results;
        }

        public static object Quotient(int numerator, int denominator)
        {
            // Integer division truncates toward zero, so −7 and 2 give −3.
            return denominator == 0 ? (object)Errors.DivError : (numerator / denominator);
        }

        public static object RandBetween(double bottom, double top)
        {
            // The result is a double in [bottom, top), not a whole number.
            return bottom > top ? (object) Errors.NumError : (bottom + (top - bottom)*Rand());
        }


        private static double Rand()
        {
            // Each call creates a new Random seeded from a fresh Guid's hash.
            return new Random(Guid.NewGuid().GetHashCode()).NextDouble();
        }

        public static double SqrtPi(double number)
        {
            return Math.Sqrt(number*Math.PI);
        }
    }
}
