using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Office.Spreadsheet.AnalysisToolPak
{
    /// <summary>
    /// Describes one radix as place values plus digit symbols. The range is symmetric around the
    /// top place value, and negatives are written as a complement that spans twice that value.
    /// </summary>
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
        /// Maps each symbol to its digit value. Lowercase forms are also added, so Parse accepts
        /// 'a'..'f' as well as 'A'..'F'.
        /// </summary>
        private Dictionary<char, int> table = new Dictionary<char, int>();

        private Base(long[] digits, char[] symbols)
        {
            this.digits = digits;
            this.symbols = symbols;
            // With Base2, the top place is 2^9 = 512, so the range is -512..511.
            this.minValue = -digits[digits.Length - 1];
            this.maxValue = -this.minValue - 1L;
            for (int i = 0; i < symbols.Length; i++)
            {
                char ch = symbols[i];
                this.table.Add(ch, i);
                // Only letters have a distinct lowercase form. Adding the same digit twice would
                // make Dictionary.Add throw.
                char ch2 = ch.ToString().ToLower()[0];
                if (ch2 != ch)
                {
                    this.table.Add(ch2, i);
                }
            }
        }

        public static Base Base16
        {
            get
            {
                // The instance is created lazily on first use, and the same instance is reused
                // after that.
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
        /// Returns place values b^0..b^(count-1). For example, b=8 and count=3 gives [1, 8, 64].
        /// </summary>
        private static long[] GetDigits(int b, int count)
        {
            long[] numArray = new long[count];
            long num = 1L;
            for (int i = 0; i < count; i++)
            {
                numArray[i] = num;
                num *= b;
            }
            return numArray;
        }

        public object GetValue(double n, double places)
        {
            // The cast truncates toward zero, so 3.9 becomes 3 and -3.9 becomes -3.
            long num = (long)n;
            if (num > this.maxValue)
            {
                return Errors.NumError;
            }
            if (num < this.minValue)
            {
                return Errors.NumError;
            }
            if (num < 0L)
            {
                // Adds twice the top place value. In Base2, -1 becomes 1024 - 1 = 1023, which
                // prints as ten 1s.
                num = (-2L * this.minValue) + num;
            }
            long num2 = num;
            StringBuilder builder = new StringBuilder();
            for (int i = this.digits.Length - 1; i >= 0; i--)
            {
                long num3 = num2 / this.digits[i];
                // Leading zeros are skipped until the first nonzero digit.
                if ((num3 > 0L) || (builder.Length > 0))
                {
                    builder.Append(this.symbols[(int)num3]);
                }
                num2 -= num3 * this.digits[i];
            }
            if (builder.Length == 0)
            {
                builder.Append('0');
            }
            // Pads with zeros up to places. If places is smaller than the digit count, nothing is
            // removed.
            while (builder.Length < places)
            {
                string str = new string('0', ((int)places) - builder.Length);
                builder = new StringBuilder(str + builder.ToString());
            }
            return builder.ToString();
        }

        /// <summary>
        /// Reads unsigned digits only, so two's-complement text comes back as a large positive
        /// value. An empty string returns 0, and an unknown character throws KeyNotFoundException.
        /// </summary>
        internal double Parse(string number)
        {
            double num = 0.0;
            double num2 = 1.0;
            int length = this.symbols.Length;
            for (int i = number.Length - 1; i >= 0; i--)
            {
                char key = number[i];
                int num5 = this.table[key];
                num += num2 * num5;
                num2 *= length;
            }
            return num;
        }
    }
}
