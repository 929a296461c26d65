/*
 * Pairs a one-letter prefix with its power-of-ten factor. GetAll yields sixteen of them from 1e18
 * down to 1e-18, with no entry for 1.
 */
using System.Collections.Generic;

namespace Office.Spreadsheet.AnalysisToolPak
{
    internal struct Multiplier
    {
        string _prefix;
        double _value;

        public Multiplier(string prefix, double value)
        {
            _prefix = prefix;
            _value = value;
        }

        public string Prefix { get { return _prefix; } }

        /// <summary>
        /// Multiplier is a struct and GetAll builds new instances on each enumeration, so setting
        /// Value changes only the copy it is called on.
        /// </summary>
        public double Value { 
            get { return _value; }
            set { _value = value; }
        }

        public static IEnumerable<Multiplier> GetAll()
        {
            yield return new Multiplier("E", 1e18);
            yield return new Multiplier("P", 1e15);
            yield return new Multiplier("T", 1e12);
            yield return new Multiplier("G", 1e9);
            yield return new Multiplier("M", 1e6);
            yield return new Multiplier("k", 1e3);
            yield return new Multiplier("h", 1e2);
            yield return new Multiplier("e", 1e1);
            yield return new Multiplier("d", 1e-1);
            yield return new Multiplier("c", 1e-2);
            yield return new Multiplier("m", 1e-3);
            yield return new Multiplier("u", 1e-6);
            yield return new Multiplier("n", 1e-9);
            yield return new Multiplier("p", 1e-12);
            yield return new Multiplier("f", 1e-15);
            yield return new Multiplier("a", 1e-18);
        }
    }
}
