namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// A symbol of several characters, such as "&lt;=".
	/// </summary>
	internal abstract class MCSymbol : Token
	{
		public abstract string String();

		/// <summary>
		/// Returns a new instance of the same concrete symbol type.
		/// </summary>
		public abstract MCSymbol Create();

		public override string ToString()
		{
			return String();
		}
	}

	/// <summary>
	/// Matches the characters of a multi-character symbol at the lexer's position.
	/// </summary>
	internal class MCSymbolCreator : TokenCreator
	{
		private readonly MCSymbol _symbol;
		private readonly string _match;

		public MCSymbolCreator(MCSymbol symbol)
		{
			_symbol = symbol;
			_match = symbol.String();
		}

		public override int MatchSize()
		{
			return _match.Length;
		}

		public override char[] FirstChars()
		{
			return new char[] { _match[0] };
		}

		public override Token Match(Lexer l)
		{
			for (int i = 0; i < _match.Length; i++)
			{
				if (l.CurrentCharAt(i) != _match[i])
					return null;
			}
			return _symbol.Create();
		}
	}

	/// <summary>
	/// "&lt;&gt;"
	/// </summary>
	internal class NotEqual : MCSymbol
	{
		public override string String()
		{
			return "<>";
		}

		public override MCSymbol Create()
		{
			return new NotEqual();
		}

		public override TokenId Type
		{
			get { return TokenId.NotEqual; }
		}
	}

	/// <summary>
	/// "&lt;="
	/// </summary>
	internal class LessThanOrEqual : MCSymbol
	{
		public override string String()
		{
			return "<=";
		}

		public override MCSymbol Create()
		{
			return new LessThanOrEqual();
		}

		public override TokenId Type
		{
			get { return TokenId.LessThanOrEqual; }
		}
	}
}
