/*
 * Formats doubles as fractions, using either a fixed denominator or Fraction.FindClosest limited
 * to ten to the power of the denominator pattern's length; other values pass through unchanged,
 * and the converter is ignored. Analyze runs first, from the base constructor, and then the
 * constructor body derives the denominator again from the code text. That text must contain
 * exactly one '/' or an ArgumentException is thrown.
 */
using System;
using System.Collections.Generic;
using Office.Core.Formatting;

namespace Office.Core
{
	public class FractionFormat : Format
	{
		public FractionFormat(string code)
			: base(code)
		{
			string format = code;
			format = format.Replace(" ", "");

			format = format.Replace("#", "");
			string[] ss = format.Split('/');
			if (ss.Length != 2)
				throw new ArgumentException("code");

			// A failed TryParse also leaves denominator at 0. For "# 0/8" the text becomes "0/8"
			// and denominator is 8; for "?/???" denominator is 0 and maxDenominator is 1000.
			if (! int.TryParse(ss[1], out denominator ))
			{
				denominator = 0;
				denominatorFormat = ss[1];
				maxDenominator = (int)Math.Pow(10, denominatorFormat.Length);
			}
		}

		public override object GetFormattedValue(object o, IFormatValueConverter converter)
		{
			if (o is double)
			{
				double d = (double)o;
				if (denominator != 0)
				{
					Fraction f = Fraction.Calculate(d, this.denominator);
					return f.ToString();
				}
				else
				{
					Fraction f = Fraction.FindClosest(d, maxDenominator);
					return f.ToString();
				}
			}
			else
			{
				return o;
			}
		}

		public override bool CanFormat(object o)
		{
			return (o is double);
		}

		private int denominator;
		private readonly int maxDenominator;
		private string denominatorFormat;

		internal override void Analyze(List<FormatToken> list)
		{
			if (list.Count == 5)
			{
				FormatToken t = list[4];
				if (t is NumericToken)
				{
					denominator = 0;
					denominatorFormat = ((NumericToken) t).Value;
					return;
				}
				if (t is Office.Core.Formatting.IntegerToken)
				{
					denominator = ((IntegerToken) t).Value;
					return;
				}
				throw new NotSupportedException();
			}
			throw new NotSupportedException();
		}

		public override FormatCategory Category
		{
			get
			{
				return FormatCategory.Fraction;
			}
		}
	}
}
