/*
 * Declares an empty internal class with no members or behaviour.
 */
using Data;
using Data.Models;

namespace WPFComponents.ImageTable.AdvancedSearch
{
	class LogEntrySearchField
	{
	}
}
