/*
 * Token for the one-character ';' that separates a format code's clauses.
 */
namespace Office.Core.Formatting
{
	internal class ClauseSeparatorToken : FormatToken
	{
		public override int Length
		{
			get
			{
				return 1;
			}
		}
	
		internal override string Code
		{
			get { return ";"; }
		}
	}
}
