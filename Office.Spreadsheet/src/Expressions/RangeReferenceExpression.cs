using System.Collections.Generic;

namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// A reference to a range in a formula, such as B2:C5, A:A or Sheet2!1:3. It evaluates to the
	/// range, moved by the evaluation context's offset.
	/// </summary>
	internal class RangeReferenceExpression : CellEnumeratorExpression
	{
		private readonly RangeReference _rangeReference;
		private readonly Worksheet _caller;

		public RangeReferenceExpression(RangeReference rangeReference, Worksheet caller)
		{
			_rangeReference = rangeReference;
			_caller = caller;
		}

		public RangeReferenceExpression(CellReference topLeft, CellReference bottomRight, Worksheet caller)
			: this(new MultiCellsRangeReference(topLeft, bottomRight), caller)
		{
		}

		public RangeReference RangeReference
		{
			get { return _rangeReference; }
		}

		public Worksheet Caller
		{
			get { return _caller; }
		}

		public override Worksheet Worksheet
		{
			get { return _rangeReference.Worksheet; }
		}

		public override string GetText(TextContext context)
		{
			RangeReference reference = context.EvaluationContext == null ? _rangeReference : _rangeReference.Offset(context.EvaluationContext.Offset);
			string text = reference.Label;
			if (_rangeReference.Worksheet != _caller)
				text = _rangeReference.Worksheet.SafeName + "!" + text;
			return text;
		}

		public override IEnumerable<Expression> GetSubExpressions()
		{
			yield break;
		}

		/// <summary>
		/// The range as one node, so cells added to it later are followed too.
		/// </summary>
		public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
		{
			yield return new RangeNode(_rangeReference.Offset(context.Offset).Range);
		}

		protected internal override ICellEnumerator GetCellsValue(EvaluationContext context)
		{
			return _rangeReference.Offset(context.Offset).Range;
		}

		public override Expression Offset(CellRelativeAddress a)
		{
			return new RangeReferenceExpression(_rangeReference.Offset(a), _caller);
		}

		internal override Expression Transposed(Cell target)
		{
			return new RangeReferenceExpression(_rangeReference.Transposed(target), _caller);
		}
	}
}
