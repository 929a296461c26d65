/*
 * Clause token for '.', which NumberFormat's decimal-place edits search for.
 */
namespace Office.Core.Formatting
{
	internal class DotToken : ClauseFormatToken
	{
		internal override string Code
		{
			get
			{
				return ".";
			}
		}
	}
}
