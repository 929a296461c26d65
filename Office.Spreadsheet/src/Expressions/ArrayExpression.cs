/*
 * Represents an array literal in a formula as a list of rows, each a list of element expressions.
 * The parameterless constructor starts one empty row that Add appends to; the other constructor
 * copies rows given up front. Text output, precedents and evaluation walk the rows in order.
 * Transposed rebuilds the array element by element with the same row structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Office.Spreadsheet.Expressions {
	internal class ArrayExpression : Expression {
		/// <summary>
		/// The row that Add appends to. Only the parameterless constructor sets it, as the first
		/// and only row.
		/// </summary>
		private readonly List<Expression> _currentList;
		private readonly List<List<Expression>> _expressions;


		internal ArrayExpression () {
			_currentList = new List<Expression> ();
			// The list is placed inside _expressions as its first row, so every Add lands in that
			// row.
			_expressions = new List<List<Expression>> { _currentList };
		} // .ctor()


		internal ArrayExpression (IEnumerable<IEnumerable<Expression>> values) {
			_expressions = new List<List<Expression>> ();
			foreach (IEnumerable<Expression> expressionRow in values) {
				// Each row is copied into a new list, so later changes to the source sequences do
				// not reach this array.
				var expressionList = new List<Expression> (expressionRow);
				Expressions.Add (expressionList);
			}
		} // .ctor()

		internal List<List<Expression>> Expressions { get { return _expressions; } }


		internal override Expression Transposed (Cell target) {
			// Keeps rows and columns in place and transposes each element against the target cell.
			return new ArrayExpression(Expressions.Select (expressions => expressions.Select (expression => expression.Transposed (target))));
		}


		internal void Add (Expression cellExpression) {
			_currentList.Add (cellExpression);
		}


		public override IEnumerable<Expression> GetSubExpressions () {
			foreach (List<Expression> expressionList in Expressions) {
				foreach (Expression expression in expressionList) {
					yield return expression;
				}
			}
		}


		private IEnumerable<Expression> getExpressions () {
			foreach (List<Expression> expressionList in Expressions) {
				foreach (Expression expression in expressionList) {
					yield return expression;
				}
			}
		} // getExpressions()


		/// <summary>
		/// Rows are separated by ";" and elements within a row by the context's argument separator.
		/// For example, rows [1,2] and [3] with separator "," give "{1,2;3}".
		/// </summary>
		public override string GetText (TextContext context) {
			var sb = new StringBuilder ();
			sb.Append ("{");
			foreach (List<Expression> expressionList in Expressions) {
				foreach (Expression expression in expressionList) {
					sb.Append (expression.GetText (context));
					// Decides whether an element is last in its row by comparing it with that
					// row's final element, and whether the row is last by comparing lists.
					if (expression == expressionList [expressionList.Count - 1]) {
						if (expressionList != Expressions [Expressions.Count - 1]) {
							sb.Append (";");
						}
					} else {
						sb.Append (context.FormulaArgumentSeparator);
					}
				}
			}
			sb.Append ("}");
			return sb.ToString ();
		} // GetText()


		public override IEnumerable<IDependencyNode> GetPrecedents (
			EvaluationContext context) {
			foreach (Expression expression in getExpressions ()) {
				foreach (IDependencyNode precedent in expression.GetPrecedents (context)) {
					yield return precedent;
				}
			}
		} // GetPrecedents()


		/// <summary>
		/// Each element is evaluated in row order, and the resulting rows of objects are wrapped in
		/// an ArrayValue.
		/// </summary>
		protected override object GetObjectImp (EvaluationContext context) {
			var objectsConstructed = new List<List<object>> ();
			foreach (List<Expression> expressionList in Expressions) {
				var rowConstructed = new List<object> ();
				foreach (Expression expression in expressionList) {
					rowConstructed.Add (expression.GetObject (context));
				}
				objectsConstructed.Add (rowConstructed);
			}
			return new ArrayValue (objectsConstructed);
		} // GetObjectImp()


		/// <summary>
		/// Moving an array literal by an offset is not supported and always throws.
		/// </summary>
		public override Expression Offset(CellRelativeAddress a)
        {
            throw new NotSupportedException();
        }
    } // class ArrayExpression
} // Office.Spreadsheet.Expressions
