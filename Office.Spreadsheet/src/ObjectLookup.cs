/*
 * Declares an empty internal generic class with no members.
 */
using Office.Core.Serialization;
 
namespace Office.Spreadsheet
{
	internal class ObjectLookup<T>
	{
	}
}
