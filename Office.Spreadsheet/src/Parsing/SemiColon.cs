/*
 * Parser symbol for the ';' character that reports TokenId.SemiColon; Create returns a new
 * instance on each call.
 */
using System;

namespace Office.Spreadsheet.Parsing
{
	internal class SemiColon :
		Symbol
	{
		#region Symbol Members

		public override char Char()
		{
			return ';';
		}

		public override Symbol Create()
		{
			return new SemiColon();
		}

		public override TokenId Type
		{
			get { return TokenId.SemiColon; }
		}

		#endregion
	}
}
