namespace Office.Core.Formatting
{
	/// <summary>
	/// The slash between numerator and denominator of a fraction code such as "# ?/8".
	/// </summary>
	internal class SlashToken : ClauseFormatToken
	{
		internal override string Code
		{
			get { return "/"; }
		}
	}
}
