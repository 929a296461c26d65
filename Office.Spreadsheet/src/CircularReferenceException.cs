/*
 * Internal exception type whose only constructor passes nothing to ApplicationException.
 */
using System;

namespace Office.Spreadsheet
{
	internal class CircularReferenceException : ApplicationException 
	{
		public CircularReferenceException() : base()
		{
		}
	}
}
