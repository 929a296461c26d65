/*
 * Evaluates a name in a formula. The name is first resolved as a range on the bound worksheet, or
 * on the evaluating worksheet if none is bound. If that fails, it is resolved as a workbook
 * defined name whose formula is parsed and evaluated on the spot. GetObject yields a cell, a
 * range, a formula result or #NAME?. GetCellsValue and GetValue then reduce a one-column or
 * one-row range to the cell lined up with the formula's target row or column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office.Spreadsheet.Extensibility;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions
{
	internal class NameExpression : CellEnumeratorExpression
	{
		private readonly string _name;
		private readonly Worksheet _worksheet;


		public override IEnumerable<Expression> GetSubExpressions()
		{
			yield break;
		}


		/// <summary>
		/// A name has no relative parts, so transposing and offsetting both return this same
		/// instance.
		/// </summary>
		internal override Expression Transposed(Cell target)
		{
			return this;
		}


		public NameExpression(Worksheet worksheet, string name)
		{
			_name = name;
			_worksheet = worksheet;
		}

		/// <summary>
		/// Leaves _worksheet null, so evaluation falls back to the context's worksheet.
		/// </summary>
		public NameExpression(Workbook workbook, string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}


		public override Expression Offset(CellRelativeAddress a)
		{
			return this;
		}


		public override Worksheet Worksheet
		{
			get { return _worksheet; }
		}

		public override string GetText(TextContext context)
		{
			return Name;
		}


		public override IEnumerable<IDependencyNode> GetPrecedents(
			EvaluationContext context)
		{
			// The only precedent is the name's node, looked up through the context's worksheet
			// rather than _worksheet.
			yield return context.Worksheet.Workbook.NameManager.GetNameNode(Name);
		}


		protected override object GetObjectImp(EvaluationContext context)
		{
			Worksheet worksheet = _worksheet ?? context.Worksheet;

			if (worksheet == null)
			{
				throw new ErrorException(Errors.RefError);
			}
			
			Range range = worksheet.GetRange(Name);

			if (range is SingleCellRange)
			{
				return range.FirstCell;
			}
			else if (range == null)
			{
				// Not a range name: the defined name's formula text is prefixed with "=" for the
				// parser and evaluated in the current context.
				DefinedName formula = 
					worksheet.Workbook.DefinedNames.FirstOrDefault(n => n.Name == Name);

				if (formula != null)
				{
					ExpressionParser parser = new ExpressionParser(worksheet, null, false,
						CellReferenceMode.Dynamic);

					Expression exp = parser.Expression("=" + formula.Formula);

					return exp.GetObject(context);
				}
				else
				{
					return Errors.NameError;
				}
			}
			else
			{
				return range;
			}
		}

		protected internal override ICellEnumerator GetCellsValue(EvaluationContext context)
		{
			object value = GetObject(context);

			if (value is Range)
			{
				Range range = (Range)value;

				// A single-column range picks the cell in the target's row. For example, top row 2
				// with span 4 covers rows 2 to 5, so target row 4 gives that row's cell and target
				// row 6 gives #VALUE!.
				if (range.ColumnSpan == 1)
				{
					int row = context.Target.Row.Index;
					if (row < range.TopLeft.Row.Index || row >= range.TopLeft.Row.Index + range.RowSpan)
					{
						return new CellError(Errors.ValueError);
					}
					return range.Worksheet[row,
						range.TopLeft.Column.Index];
				}
				else if (range.RowSpan == 1)
				{
					// A single-row range takes the cell on that row in the target's column.
					return range.Worksheet[range.TopLeft.Row.Index,
						context.Target.Column.Index];
				}
				else
				{
					return new CellError(Errors.ValueError);
				}
			}
			else if (value is Cell)
			{
				return (Cell)value;
			}
			else
			{
				// Other results pass through if they are already enumerators; an Error is wrapped
				// as it is, and anything else becomes #VALUE!.
				return value as ICellEnumerator ?? new CellError(value as Error ?? Errors.ValueError);
			}
		}


		/// <summary>
		/// Applies the same range reduction as GetCellsValue but returns the chosen cell's value.
		/// Ranges wider and taller than one cell give #VALUE!, and non-range results such as
		/// formula values or errors come back unchanged.
		/// </summary>
		public override object GetValue(EvaluationContext context)
		{
			object value = GetObject(context);

			if (value is Range)
			{
				Range range = (Range)value;

				if (range.ColumnSpan == 1)
				{
					int row = context.Target.Row.Index;
					if (row < range.TopLeft.Row.Index || row >= range.TopLeft.Row.Index + range.RowSpan)
					{
						return Errors.ValueError;
					}
					return range.Worksheet[row,
						range.TopLeft.Column.Index].Value;
				}
				else if (range.RowSpan == 1)
				{
					return range.Worksheet[range.TopLeft.Row.Index,
						context.Target.Column.Index].Value;
				}
				else
				{
					return Errors.ValueError;
				}
			}
			else if (value is Cell)
			{
				return ((Cell)value).Value;
			}
			else
			{
				return value;
			}
		}
	}
}
