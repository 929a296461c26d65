namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// The kinds of token the formula lexer produces.
	/// </summary>
	internal enum TokenId
	{
		/// <summary>
		/// Stands before the first token; a parser reports it at the end of the text too.
		/// </summary>
		StartToken,
		Identifier,
		Numeric,
		ExplicitString,
		ExplicitCharacter,
		Error,
		Space,
		@false,
		Addition,
		Subtraction,
		Multiply,
		Division,
		Power,
		Percent,
		Concatenate,
		Equality,
		NotEqual,
		LessThan,
		LessThanOrEqual,
		GreaterThan,
		GreaterThanOrEqual,
		LeftParenthesis,
		RightParenthesis,
		LeftCurlyBracket,
		RightCurlyBracket,
		LeftSquareBracket,
		RightSquareBracket,
		Coma,
		SemiColon,
		Colon,
		Exclamation,
		Dollar
	}
}
