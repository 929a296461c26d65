/*
 * Exposes a read-only DataPoints collection for types owning data points.
 */
namespace Office.Chart
{
	internal interface IDataPointOwner
	{
		DataPoints DataPoints { get; }
	}
}
