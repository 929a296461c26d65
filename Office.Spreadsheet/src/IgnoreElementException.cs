using System;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Thrown by an element that cannot be used, such as a sheet entry without a part; the
	/// reader drops the element and goes on.
	/// </summary>
	internal class IgnoreElementException : ApplicationException
	{
		public IgnoreElementException()
		{
		}
	}
}
