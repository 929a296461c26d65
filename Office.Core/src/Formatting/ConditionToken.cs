/*
 * Clause token that keeps its source text verbatim and returns it unchanged as its code.
 */
namespace Office.Core.Formatting
{
	internal class ConditionToken : ClauseFormatToken
	{
		private readonly string rawString;

		public ConditionToken(string rawString)
		{
			this.rawString = rawString;
		}

		internal override string Code
		{
			get
			{
				return	 rawString;
			}
		}
	}
}
