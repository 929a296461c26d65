using System;
using System.CodeDom;

namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// The formula text could not be read; the pragma tells where.
	/// </summary>
	internal class ParsingException : ApplicationException
	{
		public readonly CodeLinePragma Pragma;

		public ParsingException(CodeLinePragma pragma, string message)
			: base(message)
		{
			Pragma = pragma;
		}
	}
}
