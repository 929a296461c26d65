namespace Office.Spreadsheet
{
	/// <summary>
	/// The rows of a worksheet.
	/// </summary>
	public class RowCollection : DimensionCollection<Row>
	{
		internal RowCollection(Worksheet worksheet) : base(worksheet) { }

		/// <summary>
		/// Last zero-based row index, so there are 1048576 rows.
		/// </summary>
		internal override int MaxIndex
		{
			get { return Row.MaxIndex; }
		}

		protected override double DefaultLength
		{
			get { return Worksheet.DefaultRowHeight; }
		}
	}
}
