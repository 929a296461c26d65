using System;

namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// The character classes the lexer works with.
	/// </summary>
	internal static class CharTypeManager
	{
		private static char[] _alpha;

		/// <summary>
		/// The ASCII letters and '_', the characters a name may start with.
		/// </summary>
		public static char[] Alpha_()
		{
			if (_alpha == null)
			{
				char[] result = new char[53];
				for (int i = 0; i < 26; i++)
				{
					result[i] = (char)('a' + i);
					result[26 + i] = (char)('A' + i);
				}
				result[52] = '_';
				_alpha = result;
			}
			return _alpha;
		}

		public static bool IsNumeric(char c)
		{
			return c >= '0' && c <= '9';
		}

		public static bool IsAlphaNum_(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}

		public static bool IsAlphaNumOrDotOrQuestion(char c)
		{
			return IsAlphaNum_(c) || c == '.' || c == '?';
		}

		/// <summary>
		/// The value of a hexadecimal digit of either case; anything else throws.
		/// </summary>
		public static int HexadecimalValue(char c)
		{
			if (c >= '0' && c <= '9')
				return c - '0';
			if (c >= 'a' && c <= 'f')
				return c - 'a' + 10;
			if (c >= 'A' && c <= 'F')
				return c - 'A' + 10;
			throw new InvalidCharacterException(c);
		}
	}
}
