/*
 * Lazy sequence helpers, three of which MultiNomial combines. GetFactorialNumbers yields 1 up to
 * the floor of d, and nothing when d < 1. Union flattens the sequences in order. Product returns 1
 * for an empty sequence.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet.AnalysisToolPak
{
    internal class EnumerableHelper
    {
        public static double Product(IEnumerable<double> dbls)
        {
            var d = 1d;
            foreach (var dbl in dbls)
                d *= dbl;
            return d;
        }

        public static IEnumerable<double> GetFactorialNumbers(double d)
        {
            for (var j = 1; j <= d; j++)
                yield return j;
        }


        public static IEnumerable<double> Union(IEnumerable<IEnumerable<double>> ee)
        {
            foreach (var e in ee)
                foreach (var d in e)
                    yield return d;
        }

        public static IEnumerable<T> Select<T>(IEnumerable<double> source, Func<double, T> func)
        {
            foreach (var d in source)
                yield return func(d);
        }

        public delegate T2 Func<T1, T2>(T1 t1);
    }
}
