namespace Office.Core
{
	/// <summary>
	/// Number format that reports the Scientific category.
	/// </summary>
	public class ScientificFormat : NumberFormat
	{
		internal ScientificFormat(string code)
			: base(code)
		{
		}
		public override FormatCategory Category
		{
			get
			{
				return FormatCategory.Scientific	;
			}
		}
	}
}
