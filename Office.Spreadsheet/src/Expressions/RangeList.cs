using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// Two ranges taken together, as the union operator (a comma between references in
	/// parentheses) gives them.
	/// </summary>
	internal class RangeList : ICellEnumerator
	{
		private readonly IRange _left;
		private readonly IRange _right;

		public RangeList(IRange left, IRange right)
		{
			_left = left;
			_right = right;
		}

		/// <summary>
		/// A composite range of both parts, the left one first.
		/// </summary>
		public IRange ToRange()
		{
			return Range.Union((Range)_left, (Range)_right);
		}
	}
}
