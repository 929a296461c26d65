namespace Office.Core.Formatting
{
	/// <summary>
	/// Token that contributes its text to the code unchanged.
	/// </summary>
	internal class LiteralToken : ClauseFormatToken
	{
		public readonly string Value;

		/// <summary>
		/// True for text written in quotes, which is shown as is and never marks an exponent.
		/// </summary>
		internal bool IsQuoted;

		public LiteralToken(string v)
		{
			Value = v;
		}
		internal override string Code
		{
			get
			{
				return this.Value;
			}
		}
	}
}
