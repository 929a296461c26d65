using System;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A range given by formula text that may not resolve: Range is null when it does not. The
	/// text is kept either way, so it can be written back.
	/// </summary>
	internal class InvalidRange
	{
		private readonly Range _range;
		private readonly string _formula;

		public InvalidRange(EvaluationContext context, Expression expression)
		{
			_formula = expression.GetText(new TextContext(context));
			_range = expression.GetObject(context) as Range;
		}

		public InvalidRange(Worksheet worksheet, string formula)
		{
			_formula = formula;
			_range = resolve(() => worksheet.GetRange(formula));
		}

		public InvalidRange(Workbook workbook, string formula)
		{
			_formula = formula;
			_range = resolve(() => workbook.GetRange(formula));
		}

		/// <summary>
		/// Text that names no range, or a name that cannot be followed, leaves the range unset.
		/// </summary>
		private static Range resolve(Func<Range> getRange)
		{
			try
			{
				return getRange();
			}
			catch (NotImplementedException)
			{
				return null;
			}
		}

		public Range Range
		{
			get { return _range; }
		}

		public string Formula
		{
			get { return _formula; }
		}
	}
}
