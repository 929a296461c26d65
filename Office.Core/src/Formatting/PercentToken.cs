namespace Office.Core.Formatting
{
	/// <summary>
	/// The percent sign; in the standard format text it multiplies the value by 100.
	/// </summary>
	internal class PercentToken : ClauseFormatToken
	{
		internal override string Code
		{
			get { return "%"; }
		}
	}
}
