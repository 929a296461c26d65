using System;
using System.Globalization;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// The operators that take two values.
	/// </summary>
	internal enum BinaryOperatorType
	{
		Add,
		Subtract,
		Multiply,
		Divide,
		Power,
		Concatenate,
		Equal,
		NotEqual,
		LessThan,
		LessThanOrEqual,
		GreaterThan,
		GreaterThanOrEqual
	}

	/// <summary>
	/// An arithmetic, text or comparison operator between two expressions. Errors in an operand
	/// pass through, the left one first. Arithmetic reads empty cells as 0, booleans as 1 or 0,
	/// dates as serial numbers and text that holds a number as that number; other text gives
	/// #VALUE!. Comparisons order numbers before text before booleans and compare text without
	/// regard to case.
	/// </summary>
	internal class BinaryOperatorExpression : BinaryExpressionBase<Expression>
	{
		private readonly BinaryOperatorType _operator;

		public BinaryOperatorExpression(BinaryOperatorType op, Expression left, Expression right)
			: base(left, right)
		{
			_operator = op;
		}

		public BinaryOperatorType Operator
		{
			get { return _operator; }
		}

		protected override Expression CreateExpression(Expression left, Expression right)
		{
			return new BinaryOperatorExpression(_operator, left, right);
		}

		internal override Expression Transposed(Cell target)
		{
			return new BinaryOperatorExpression(_operator, Left.Transposed(target), Right.Transposed(target));
		}

		public override string GetText(TextContext context)
		{
			return Left.GetText(context) + symbol(_operator) + Right.GetText(context);
		}

		private static string symbol(BinaryOperatorType op)
		{
			switch (op)
			{
				case BinaryOperatorType.Add: return "+";
				case BinaryOperatorType.Subtract: return "-";
				case BinaryOperatorType.Multiply: return "*";
				case BinaryOperatorType.Divide: return "/";
				case BinaryOperatorType.Power: return "^";
				case BinaryOperatorType.Concatenate: return "&";
				case BinaryOperatorType.Equal: return "=";
				case BinaryOperatorType.NotEqual: return "<>";
				case BinaryOperatorType.LessThan: return "<";
				case BinaryOperatorType.LessThanOrEqual: return "<=";
				case BinaryOperatorType.GreaterThan: return ">";
				case BinaryOperatorType.GreaterThanOrEqual: return ">=";
				default: throw new InvalidOperationException();
			}
		}

		protected override object GetObjectImp(EvaluationContext context)
		{
			object left = operand(Left, context);
			object right = operand(Right, context);
			if (left is Error)
				return left;
			if (right is Error)
				return right;
			switch (_operator)
			{
				case BinaryOperatorType.Concatenate:
					return text(left, context) + text(right, context);
				case BinaryOperatorType.Equal:
					return compare(left, right) == 0;
				case BinaryOperatorType.NotEqual:
					return compare(left, right) != 0;
				case BinaryOperatorType.LessThan:
					return compare(left, right) < 0;
				case BinaryOperatorType.LessThanOrEqual:
					return compare(left, right) <= 0;
				case BinaryOperatorType.GreaterThan:
					return compare(left, right) > 0;
				case BinaryOperatorType.GreaterThanOrEqual:
					return compare(left, right) >= 0;
			}
			double? a = number(left, context);
			double? b = number(right, context);
			if (a == null || b == null)
				return Errors.ValueError;
			switch (_operator)
			{
				case BinaryOperatorType.Add:
					return a.Value + b.Value;
				case BinaryOperatorType.Subtract:
					return a.Value - b.Value;
				case BinaryOperatorType.Multiply:
					return a.Value * b.Value;
				case BinaryOperatorType.Divide:
					if (b.Value == 0)
						return Errors.DivError;
					return a.Value / b.Value;
				case BinaryOperatorType.Power:
					double result = Math.Pow(a.Value, b.Value);
					if (double.IsNaN(result) || double.IsInfinity(result))
						return Errors.NumError;
					return result;
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// The value of an operand: a cell gives its value, a range of one cell that cell's value,
		/// a larger range #VALUE!.
		/// </summary>
		private static object operand(Expression expression, EvaluationContext context)
		{
			object value = CellHelper.NormalizedValue(expression.GetValue(context));
			Cell cell = value as Cell;
			if (cell != null)
				value = CellHelper.NormalizedValue(cell.Value);
			return value;
		}

		private static double? number(object value, EvaluationContext context)
		{
			if (value == null)
				return 0;
			if (value is bool)
				return (bool)value ? 1 : 0;
			if (value is DateTime)
				return context.Workbook.DateTimeToDouble((DateTime)value);
			if (CellHelper.IsDoubleValue(value))
				return CellHelper.DoubleValue(value);
			string s = value as string;
			double d;
			if (s != null && double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d))
				return d;
			return null;
		}

		private static string text(object value, EvaluationContext context)
		{
			if (value == null)
				return "";
			if (value is bool)
				return (bool)value ? "TRUE" : "FALSE";
			if (value is DateTime)
				value = context.Workbook.DateTimeToDouble((DateTime)value);
			if (CellHelper.IsDoubleValue(value))
				return CellHelper.DoubleValue(value).ToString("G15", CultureInfo.CurrentCulture);
			return value.ToString();
		}

		/// <summary>
		/// An empty value compares as 0 with a number, "" with text and FALSE with a boolean.
		/// </summary>
		private static int compare(object left, object right)
		{
			if (left == null)
				left = emptyLike(right);
			if (right == null)
				right = emptyLike(left);
			if (left is DateTime)
				left = DateTimeConverter.DateTimeToDouble((DateTime)left, DateTimeOrigin.Origin1900);
			if (right is DateTime)
				right = DateTimeConverter.DateTimeToDouble((DateTime)right, DateTimeOrigin.Origin1900);
			int leftRank = rank(left);
			int rightRank = rank(right);
			if (leftRank != rightRank)
				return leftRank.CompareTo(rightRank);
			if (left is string)
				return string.Compare((string)left, (string)right, StringComparison.CurrentCultureIgnoreCase);
			if (left is bool)
				return ((bool)left).CompareTo((bool)right);
			if (leftRank == 3)
				return object.Equals(left, right) ? 0 : 1;
			return CellHelper.DoubleValue(left).CompareTo(CellHelper.DoubleValue(right));
		}

		private static object emptyLike(object other)
		{
			if (other is string)
				return "";
			if (other is bool)
				return false;
			return 0d;
		}

		private static int rank(object value)
		{
			if (value is string)
				return 1;
			if (value is bool)
				return 2;
			if (CellHelper.IsDoubleValue(value))
				return 0;
			return 3;
		}
	}
}
