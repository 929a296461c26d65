/*
 * Lets internal code get or replace a type's Marker.
 */
namespace Office.Chart
{
	internal interface IMarkerOwner
	{
		Marker Marker { get; set; }
	}
}
