/*
 * Declares a class with no fields, methods or state.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet.Collections
{
	class SixItemsDictionary
	{
		
	}
}
