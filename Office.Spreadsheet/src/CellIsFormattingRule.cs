using System;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Compares the cell's value with the rule's formula (two formulas for between and not
	/// between).
	/// </summary>
	public class CellIsFormattingRule : StandardConditionalFormattingRule
	{
		public DataValidationOperator Operator { get; set; }

		internal override ConditionalFormattingType Type
		{
			get { return ConditionalFormattingType.CellIs; }
		}

		protected override void ReadInner2(ReadContext context)
		{
			Operator = context.GetEnum<DataValidationOperator>("operator");
		}

		internal override void WriteInner2(WriteContext context)
		{
			context.SetEnum("operator", Operator);
		}

		internal override bool Apply(Cell cell)
		{
			object value = cell.Value;
			object first = valueOf(GetFormulaValue(Formula1, cell));
			bool matches;
			switch (Operator)
			{
				case DataValidationOperator.Equal:
					matches = areEqual(value, first);
					break;
				case DataValidationOperator.NotEqual:
					matches = !areEqual(value, first);
					break;
				case DataValidationOperator.Between:
				case DataValidationOperator.NotBetween:
					object second = valueOf(GetFormulaValue(Formula2, cell));
					bool inside = CellHelper.IsDoubleValue(value) && CellHelper.IsDoubleValue(first) && CellHelper.IsDoubleValue(second)
						&& CellHelper.DoubleValue(value) >= Math.Min(CellHelper.DoubleValue(first), CellHelper.DoubleValue(second))
						&& CellHelper.DoubleValue(value) <= Math.Max(CellHelper.DoubleValue(first), CellHelper.DoubleValue(second));
					matches = Operator == DataValidationOperator.Between ? inside : !inside;
					break;
				default:
					matches = OperatorEvaluator.Evaluate(value, first, OperatorEvaluator.ToBinaryDoubleOperator(Operator));
					break;
			}
			return ApplyStyle(cell, matches);
		}

		private static object valueOf(object value)
		{
			Cell cell = value as Cell;
			return cell == null ? value : cell.Value;
		}

		/// <summary>
		/// Numbers compare as numbers, text without regard to case.
		/// </summary>
		private static bool areEqual(object a, object b)
		{
			if (CellHelper.IsDoubleValue(a) && CellHelper.IsDoubleValue(b))
				return CellHelper.DoubleValue(a) == CellHelper.DoubleValue(b);
			if (a is string && b is string)
				return string.Equals((string)a, (string)b, StringComparison.CurrentCultureIgnoreCase);
			return object.Equals(a, b);
		}
	}
}
