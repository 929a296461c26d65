namespace Office.Core.Formatting
{
	/// <summary>
	/// Token that contributes its text to the code unchanged.
	/// </summary>
	internal class LiteralToken : ClauseFormatToken
	{
		public readonly string Value;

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
