namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// An error value written in a formula, such as #N/A or #REF!.
	/// </summary>
	internal sealed class ErrorToken : Token
	{
		public readonly Error Value;

		public ErrorToken(Error value)
		{
			Value = value;
		}

		public override TokenId Type
		{
			get { return TokenId.Error; }
		}

		public override string ToString()
		{
			return Value.Code;
		}
	}

	/// <summary>
	/// Stands before the first token of a text.
	/// </summary>
	internal sealed class StartToken : Token
	{
		public override TokenId Type
		{
			get { return TokenId.StartToken; }
		}

		public override string ToString()
		{
			return "";
		}
	}
}
