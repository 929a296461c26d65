/*
 * Converts whole numbers to digit strings in base 2, 8 or 16 and parses such strings back to
 * numbers. Each lazily created Base holds its place values, its digit symbols and a
 * symbol-to-digit table. GetValue checks the range and maps negatives to a complement form, then
 * writes digits from the highest place down. Parse adds up digits starting from the right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Office.Spreadsheet.AnalysisToolPak
{
    internal class Base
    {
        private static Base base16;
        private static Base base2;
        private static Base base8;
        private long[] digits;
        private long maxValue;
        private long minValue;
        private char[] symbols;

        /// <summary>
        /// Maps each symbol, plus its lowercase form, to its digit value, so Parse accepts either
        /// case.
        /// </summary>
        private Dictionary<char, int> table = new Dictionary<char, int>();

        private Base(long[] digits, char[] symbols)
        {
            this.digits = digits;
            this.symbols = symbols;
            // The highest place value sets the signed range: with Base2's ten places the top place
            // is 512, so the range is -512 to 511.
            this.minValue = -digits[digits.Length - 1];
            this.maxValue = -this.minValue - 1L;
            for (int i = 0; i < symbols.Length; i++)
            {
                char ch = symbols[i];
                this.table.Add(ch, i);
                // Only letters change when lowercased, so digits get a single entry and no
                // duplicate key is added.
                char lowerCh = ch.ToString().ToLower()[0];
                if (lowerCh != ch)
                {
                    this.table.Add(lowerCh, i);
                }
            }
        }

        public static Base Base16
        {
            get
            {
                if (base16 == null)
                {
                    base16 = new Base(GetDigits(0x10, 11), new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' });
                }
                return base16;
            }
        }

        public static Base Base2
        {
            get
            {
                if (base2 == null)
                {
                    base2 = new Base(GetDigits(2, 10), new char[] { '0', '1' });
                }
                return base2;
            }
        }

        public static Base Base8
        {
            get
            {
                if (base8 == null)
                {
                    base8 = new Base(GetDigits(8, 11), new char[] { '0', '1', '2', '3', '4', '5', '6', '7' });
                }
                return base8;
            }
        }

        /// <summary>
        /// Returns count successive powers of b starting at 1; for example, b=2 and count=3 gives
        /// 1, 2, 4.
        /// </summary>
        private static long[] GetDigits(int b, int count)
        {
            long[] placeValues = new long[count];
            long placeValue = 1L;
            for (int i = 0; i < count; i++)
            {
                placeValues[i] = placeValue;
                placeValue *= b;
            }
            return placeValues;
        }

        public object GetValue(double n, double places)
        {
            // The cast truncates toward zero, so 5.9 becomes 5.
            long value = (long)n;
            if (value > this.maxValue)
            {
                return Errors.NumError;
            }
            if (value < this.minValue)
            {
                return Errors.NumError;
            }
            if (value < 0L)
            {
                // Negatives are shifted up by twice the top place value; in Base2, -1 becomes
                // 1023, written as ten 1s.
                value = (-2L * this.minValue) + value;
            }
            long remainder = value;
            StringBuilder builder = new StringBuilder();
            for (int i = this.digits.Length - 1; i >= 0; i--)
            {
                long digit = remainder / this.digits[i];
                // Leading zeros are skipped until the first nonzero digit.
                if ((digit > 0L) || (builder.Length > 0))
                {
                    builder.Append(this.symbols[(int)digit]);
                }
                remainder -= digit * this.digits[i];
            }
            // A zero value produces no digits in the loop above.
            if (builder.Length == 0)
            {
                builder.Append('0');
            }
            // Adds leading zeros up to places characters; longer results are not cut.
            while (builder.Length < places)
            {
                string str = new string('0', ((int)places) - builder.Length);
                builder = new StringBuilder(str + builder.ToString());
            }
            return builder.ToString();
        }

        internal double Parse(string number)
        {
            double value = 0.0;
            double placeValue = 1.0;
            int length = this.symbols.Length;
            for (int i = number.Length - 1; i >= 0; i--)
            {
                char key = number[i];
                // A character missing from the table throws KeyNotFoundException. No sign is read,
                // so the result is the unsigned value.
                int digit = this.table[key];
                value += placeValue * digit;
                placeValue *= length;
            }
            return value;
        }
    }
}
