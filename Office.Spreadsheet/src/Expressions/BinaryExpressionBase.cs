/*
 * Base for expressions built from exactly two operands of one expression type, sharing
 * enumeration, offsetting and dependency collection. Derived classes supply only CreateExpression,
 * which Offset uses to rebuild the node.
 */
using System.Collections.Generic;
using Office.Spreadsheet.Functions;

namespace Office.Spreadsheet.Expressions {
	/// <summary>
	/// A binary expression has two child expressions.
	/// </summary>
	abstract class BinaryExpressionBase<TExpression> : Expression where TExpression : Expression {
		readonly TExpression _left;
		readonly TExpression _right;
		protected BinaryExpressionBase(TExpression left, TExpression right) {
			_left = left;
			_right = right;
		}
		public sealed override IEnumerable<Expression> GetSubExpressions() {
			yield return Left;
			yield return Right;
		}
		/// <summary>
		/// Offsets both operands by the same relative address and rebuilds the node through
		/// CreateExpression. The casts require each operand's Offset to return a TExpression, or an
		/// InvalidCastException follows.
		/// </summary>
		public sealed override Expression Offset(CellRelativeAddress a) {
			return CreateExpression((TExpression)Left.Offset(a), (TExpression)Right.Offset(a));
		}
		protected abstract Expression CreateExpression(TExpression left, TExpression right);
		public TExpression Left { get { return _left; } }
		public TExpression Right { get { return _right; } }
		/// <summary>
		/// Left precedents are yielded before right ones, and nodes the two sides share are not
		/// merged.
		/// </summary>
		public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context) {
			foreach (IDependencyNode node in Left.GetPrecedents(context)) {
				yield return node;
			}
			foreach (IDependencyNode node in Right.GetPrecedents(context)) {
				yield return node;
			}
		}
	}
}
