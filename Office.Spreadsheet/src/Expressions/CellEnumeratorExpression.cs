/*
 * Base for expressions that yield a cell enumerator; plain object evaluation just returns
 * GetCellsValue's result.
 */
namespace Office.Spreadsheet.Expressions
{
	internal abstract class CellEnumeratorExpression : Expression
	{
		protected internal abstract ICellEnumerator GetCellsValue(EvaluationContext context);

		protected override object GetObjectImp(EvaluationContext context)
		{
			return GetCellsValue(context);
		}

		public abstract Worksheet Worksheet { get; }
	}
}
