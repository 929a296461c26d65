namespace Office.Core.Formatting
{
	/// <summary>
	/// A token that belongs to one clause of a format code. Unless a token says otherwise, its Code
	/// goes into the clause's standard format text, so digits, dots, commas, literals and percent
	/// signs are formatted together by .NET.
	/// </summary>
	internal abstract class ClauseFormatToken : FormatToken
	{
		internal virtual void Apply(FormatClause result)
		{
			result.AddStandardFormatItem(Code);
		}
	}
}
