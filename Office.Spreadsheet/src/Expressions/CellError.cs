using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// An error where cells were expected. Asking it for its range throws the error, so the
	/// expression being evaluated yields that error.
	/// </summary>
	internal class CellError : ICellEnumerator
	{
		private readonly Error _error;

		public CellError(Error error)
		{
			_error = error;
		}

		public Error Error
		{
			get { return _error; }
		}

		public IRange ToRange()
		{
			throw new ErrorException(_error);
		}
	}
}
