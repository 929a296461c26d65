/*
 * Declares an empty internal class with no members or behaviour.
 */
using Data;
using Data.Models;
using Data.Models.LocationModels;

namespace WPFComponents.ImageTable.AdvancedSearch
{
	class LocationSearchField
	{
	}
}
