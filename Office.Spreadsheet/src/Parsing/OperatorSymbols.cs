namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// '-'
	/// </summary>
	internal class Subtraction : Symbol
	{
		public override char Char() { return '-'; }

		public override Symbol Create() { return new Subtraction(); }

		public override TokenId Type
		{
			get { return TokenId.Subtraction; }
		}
	}

	/// <summary>
	/// '/'
	/// </summary>
	internal class Division : Symbol
	{
		public override char Char() { return '/'; }

		public override Symbol Create() { return new Division(); }

		public override TokenId Type
		{
			get { return TokenId.Division; }
		}
	}

	/// <summary>
	/// '^'
	/// </summary>
	internal class Power : Symbol
	{
		public override char Char() { return '^'; }

		public override Symbol Create() { return new Power(); }

		public override TokenId Type
		{
			get { return TokenId.Power; }
		}
	}

	/// <summary>
	/// ')'
	/// </summary>
	internal class RightParenthesis : Symbol
	{
		public override char Char() { return ')'; }

		public override Symbol Create() { return new RightParenthesis(); }

		public override TokenId Type
		{
			get { return TokenId.RightParenthesis; }
		}
	}

	/// <summary>
	/// ']'
	/// </summary>
	internal class RightSquareBracket : Symbol
	{
		public override char Char() { return ']'; }

		public override Symbol Create() { return new RightSquareBracket(); }

		public override TokenId Type
		{
			get { return TokenId.RightSquareBracket; }
		}
	}

	/// <summary>
	/// '$', which locks the row or column after it.
	/// </summary>
	internal class Dollar : Symbol
	{
		public override char Char() { return '$'; }

		public override Symbol Create() { return new Dollar(); }

		public override TokenId Type
		{
			get { return TokenId.Dollar; }
		}
	}
}
