using System.Collections.Generic;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// Binds the references read from formula text to a worksheet. The caller is the sheet the
	/// formula belongs to; the expressions made remember it, so references to other sheets are
	/// written with their sheet name.
	/// </summary>
	internal abstract class RangeFactory
	{
		private readonly Worksheet _caller;

		protected RangeFactory(Worksheet caller)
		{
			_caller = caller;
		}

		protected Worksheet Caller
		{
			get { return _caller; }
		}

		/// <summary>
		/// The sheet the references are bound to.
		/// </summary>
		public abstract Worksheet Worksheet { get; }

		internal abstract RangeReference GetRangeReference(ReferenceToken token);

		internal RangeReference GetRangeReference(RangeReferenceInfo info)
		{
			return GetRangeReferenceImp(info);
		}

		protected abstract RangeReference GetRangeReferenceImp(RangeReferenceInfo info);

		public abstract Expression GetCellReferenceExpression(CellReferenceToken token);

		public abstract CellEnumeratorExpression GetAnyReferenceExpression(ReferenceToken token);

		public abstract Expression GetRangeReferenceExpression(List<ReferenceToken> tokens);
	}
}
