namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// Evaluates for a worksheet as a whole, with no cell doing the evaluating.
	/// </summary>
	internal class WorksheetEvaluationContext : WorksheetLevelEvaluationContext
	{
		private readonly Worksheet _worksheet;
		private readonly CellRelativeAddress _offset;

		public WorksheetEvaluationContext(Worksheet worksheet)
		{
			_worksheet = worksheet;
		}

		private WorksheetEvaluationContext(Worksheet worksheet, CellRelativeAddress offset)
			: this(worksheet)
		{
			_offset = offset;
		}

		public override Cell Target
		{
			get { return null; }
		}

		public override CellRelativeAddress Offset
		{
			get { return _offset; }
		}

		public override Worksheet Worksheet
		{
			get { return _worksheet; }
		}

		internal override EvaluationContext CreateOffseted(CellRelativeAddress cellRelativeAddress)
		{
			return new WorksheetEvaluationContext(_worksheet, _offset + cellRelativeAddress);
		}
	}
}
