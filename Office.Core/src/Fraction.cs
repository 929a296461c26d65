/*
 * Holds a mixed number as an integer part plus a numerator over a denominator. TryParse reads text
 * such as "3", "3/4" or "1 3/4". Calculate rounds the fractional part of a value to a given
 * denominator. FindClosest tries every denominator from 1 up to a maximum and keeps the closest
 * result. ToString prints the fraction alone when the integer part is zero, and pads with spaces
 * when the numerator is zero.
 */
using System;

namespace Office.Core
{
    public struct Fraction
    {
        private int numerator;
        private int denominator;
        private int integerPart;

        public Fraction(int intPart, int num, int denominator)
        {
            if (denominator == 0)
            {
                throw new ArgumentException("denominator");
            }
            this.integerPart = intPart;
            this.numerator = num;
            this.denominator = denominator;
        }

        public static bool TryParse(string s, out Fraction f)
        {
            s = s.Trim();
            f = new Fraction();
            int spaceIndex = s.IndexOf(' ');
            int slashIndex = s.IndexOf('/');
            // A space after the slash, as in "3/4 1", gives a slash index below the space index
            // and is rejected. A space with no slash, as in "1 2", gives a slash index of -1 and
            // is also rejected. With no space the index is -1, so this test never rejects.
            if (slashIndex < spaceIndex)
            {
                return false;
            }
            if (slashIndex == -1)
            {
                int j;
                if (Int32.TryParse(s, out j))
                {
                    f = new Fraction() { integerPart = j, denominator = 1 };
                    return true;
                }
                return false;
            }

            var split = s.Split('/');

            if (split.Length != 2)
            {
                return false;
            }

            string denominator = split[1];
            int den;
            if (!int.TryParse(denominator, out den) || den == 0)
            {
                return false;
            }

            string integerPart = null;
            string numeratorString;
            if (spaceIndex >= 0)
            {
                // Splitting "1 3" on single spaces must give exactly two parts, so input with
                // doubled spaces, such as "1  3/4", is rejected.
                split = split[0].Split(' ');
                if (split.Length != 2)
                {
                    return false;
                }
                integerPart = split[0];
                numeratorString = split[1];
            }
            else
            {
                numeratorString = split[0];
            }
            int num;
            if (!int.TryParse(numeratorString, out num))
            {
                return false;
            }

            int wholeValue = 0;
            if (integerPart != null)
            {
                if (!int.TryParse(integerPart, out wholeValue))
                {
                    return false;
                }
            }

            f = new Fraction();
            f.integerPart = wholeValue;
            f.numerator = num;
            f.denominator = den;
            return true;
        }

        public static Fraction Calculate(double value, int denominator)
        {
            Fraction f = new Fraction();
            // Flooring keeps the numerator non-negative. For -1.25 with denominator 4: the integer
            // part is -2, the part is 0.75 × 4 = 3, giving -2 3/4. Rounding can reach the
            // denominator: 2.9 with denominator 4 gives a part of 3.6, rounded to 4, so the result
            // is 2 4/4.
            f.IntegerPart = (int)Math.Floor(value);

            double part = (value - f.IntegerPart) * denominator;
            f.Denominator = denominator;
            f.Numerator = (int)Math.Round(part);
            return f;
        }

        public static Fraction FindClosest(double value, int maxDenominator)
        {
            Fraction fraction = new Fraction();
            // Denominator 1 always has an error of at most 0.5, so any maxDenominator of 1 or more
            // finds a result. The strict "<" keeps the smallest denominator among ties. If
            // maxDenominator is below 1, the loop never runs and the default Fraction, with
            // denominator 0, is returned.
            double smallestError = 1.0;
            for (int denominator = 1; denominator <= maxDenominator; denominator++)
            {
                Fraction f = Calculate(value, denominator);
                double error = Math.Abs(f.ToDouble() - value);
                if (error < smallestError)
                {
                    fraction = f;
                    smallestError = error;
                }
            }
            return fraction;
        }

        public int Numerator
        {
            get { return this.numerator; }
            set { this.numerator = value; }
        }

        public int Denominator
        {
            get { return this.denominator; }
            set { this.denominator = value; }
        }

        public int IntegerPart
        {
            get { return this.integerPart; }
            set { this.integerPart = value; }
        }
        public double ToDouble()
        {
            if (denominator == 0)
            {
                throw new NotSupportedException();
            }
            return integerPart + (double)numerator / (double)denominator;
        }

        public override string ToString()
        {
            // Examples: 0 and 3/4 prints "3/4". The integer 2 with numerator 0 prints "2" followed
            // by four spaces, one from the separator and three from fractionPart. A zero value
            // prints "0" plus four spaces.
            if (integerPart == 0 && numerator != 0)
            {
                return this.fractionPart;
            }
            return String.Format("{0} {1}", this.integerPart, this.fractionPart);
        }

        string fractionPart
        {
            get
            {
                if (this.numerator == 0)
                {
                    // Returns three spaces in place of the fraction.
                    return "   ";
                }
                return String.Format("{0}/{1}", this.numerator, this.denominator);
            }
        }
    }
}
