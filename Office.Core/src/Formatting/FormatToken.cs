namespace Office.Core.Formatting
{
	/// <summary>
	/// One piece of a number-format code as split by FormatParser. Code is the text the token
	/// stands for, so joining the codes of a token list gives a format code again.
	/// </summary>
	internal abstract class FormatToken
	{
		/// <summary>
		/// Number of code characters the token covers; tokens whose Code differs from their source
		/// text override it.
		/// </summary>
		public virtual int Length
		{
			get { return Code.Length; }
		}

		internal abstract string Code { get; }
	}
}
