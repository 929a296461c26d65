/*
 * Token classes for the formula parser: a space, numeric literals, and the left parenthesis and
 * colon symbols. Numeric parses its text into a typed Value using invariant-culture rules. The
 * type comes from a forced type or, for hex text, from the size of the number, and ToString
 * returns the source text when it was kept.
 */
using System;
using System.Globalization;

namespace Office.Spreadsheet.Parsing
{
internal class SpaceToken : Token
{
	public override string ToString()
	{
		return " ";
	}

	public override TokenId Type
	{
		get { return TokenId.Space; }
	}
}

internal sealed class Numeric : Token
{
	private readonly string _valueString;
	public readonly string OriginalString;
	public readonly object Value;

	/// <summary>
	/// Always yields a double; a parse failure is rethrown as a plain Exception whose message holds
	/// the original text and the parser's message.
	/// </summary>
	public Numeric(string s, string originalStr)
	{
		OriginalString = originalStr;
		_valueString = s;

		char decimal_char = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];

		try
		{
			Value = Double.Parse(s, NumberFormatInfo.InvariantInfo);
		}
		catch (Exception e)
		{
			throw new Exception("Invalid numeric : " + originalStr + " " + e.Message);
		}
	}

	/// <summary>
	/// int and uint are casts of the long result from LongHexa, and any other forced type throws.
	/// </summary>
	public Numeric(string s, string originalStr, Type forceType, bool isHexa)
	{
		OriginalString = originalStr;
		_valueString = s;

		if (forceType == typeof(int))
		{
			Value = (int)LongHexa(s);
		}
		else if (forceType == typeof(uint))
		{
			Value = (uint)LongHexa(s);
		}
		else if (forceType == typeof(long))
		{
			Value = LongHexa(s);
		}
		else if (forceType == typeof(ulong))
		{
			Value = uLongHexa(s);
		}
		else
		{
			throw new Exception("Invalid numeric : " + originalStr);
		}
	}

	/// <summary>
	/// Picks the narrowest type for a hex number: "7FFFFFFF" becomes int, "80000000" becomes uint,
	/// and "100000000" stays long. Text with the top of 64 bits set parses as a negative long,
	/// which throws into the catch, where it is parsed again as ulong.
	/// </summary>
	public Numeric(string s, string originalStr, bool isHexa)
	{
		OriginalString = originalStr;
		_valueString = s;

		try
		{
			long result = Int64.Parse(s, NumberStyles.AllowHexSpecifier, NumberFormatInfo.InvariantInfo);

			if (result < 0)
				throw new System.Exception();

			Value = result;

			if (result <= Int32.MaxValue && result >= Int32.MinValue)
			{
				Value = (int)result;
			}
			else if (result >= (long)UInt32.MinValue && result <= UInt32.MaxValue)
			{
				Value = (uint)result;
			}
		}
		catch
		{
			ulong b = UInt64.Parse(s, NumberStyles.AllowHexSpecifier, NumberFormatInfo.InvariantInfo);
			Value = b;
		}
	}

	/// <summary>
	/// Parses with the forced type's own parser; both a parse failure and an unlisted type end in
	/// an Exception naming only the original text.
	/// </summary>
	public Numeric(string s, string originalStr, Type forceType)
	{
		OriginalString = originalStr;
		_valueString = s;

		try
		{
			if (forceType == typeof(double))
			{
				Value = Double.Parse(s, NumberFormatInfo.InvariantInfo);
				return;
			}

			if (forceType == typeof(decimal))
			{
				Value = decimal.Parse(s, NumberFormatInfo.InvariantInfo);
				return;
			}

			if (forceType == typeof(float))
			{
				Value = Single.Parse(s, NumberFormatInfo.InvariantInfo);
				return;
			}

			if (forceType == typeof(int))
			{
				Value = Int32.Parse(s, NumberFormatInfo.InvariantInfo);
				return;
			}

			if (forceType == typeof(long))
			{
				Value = Int64.Parse(s, NumberFormatInfo.InvariantInfo);
				return;
			}

			if (forceType == typeof(uint))
			{
				Value = UInt32.Parse(s, NumberFormatInfo.InvariantInfo);
				return;
			}

			if (forceType == typeof(ulong))
			{
				Value = UInt64.Parse(s, NumberFormatInfo.InvariantInfo);
				return;
			}
		}
		catch (Exception)
		{
			throw new Exception("Invalid numeric : " + originalStr);
		}

		throw new Exception("Invalid numeric : " + originalStr);
	}

	public override TokenId Type
	{
		get { return TokenId.Numeric; }
	}

	internal int ValueAsInteger
	{
		get
		{
			// Convert.ToInt32 throws OverflowException when Value lies outside the int range.
			return Convert.ToInt32(Value);

		}
	}

	public override string ToString()
	{
		return (OriginalString != null ? OriginalString : _valueString);
	}


	private static ulong uLongHexa(string s)
	{
		ulong n = 0;
		ulong m = 1;
		int pos = 0;

		// Walks the digits from the right and grows the place value by 16 at each step: "1F" gives
		// 15 + 1 × 16 = 31.
		for (int i = s.Length - 1; i >= pos; i--)
		{
			n = n + (ulong)CharTypeManager.HexadecimalValue(s[i]) * m;

			if (i > 0)
				m = m * 16;
		}

		return n;
	}


	public static long LongHexa(string s)
	{
		long n = 0;
		long m = 1;
		int pos = 0;

		// A leading minus starts the place value at -1 and skips the sign, so every digit is
		// subtracted: "-1F" gives -31.
		if (s[0] == '-')
		{
			m = -1;
			pos++;
		}

		for (int i = s.Length - 1; i >= pos; i--)
		{
			n = n + (long)CharTypeManager.HexadecimalValue(s[i]) * m;

			if (i > 0)
				m = m * 16;
		}
		return n;
	}
}

internal class LeftParenthesis : Symbol
{
	public override char Char()
	{
		return '(';
	}

	public override Symbol Create()
	{
		return new LeftParenthesis();
	}

	public override TokenId Type
	{
		get { return TokenId.LeftParenthesis; }
	}
}

internal class Colon : Symbol
{
	public override char Char()
	{
		return ':';
	}

	public override Symbol Create()
	{
		return new Colon();
	}

	public override TokenId Type
	{
		get { return TokenId.Colon; }
	}
}
}
