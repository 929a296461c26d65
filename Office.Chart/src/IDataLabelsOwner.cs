/*
 * Lets internal code read and replace a type's DataLabels.
 */
namespace Office.Chart
{
	internal interface IDataLabelsOwner
	{
		DataLabels DataLabels { get; set; }
	}
}
