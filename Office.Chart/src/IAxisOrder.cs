/*
 * Declares empty marker classes for regular and reversed axis order.
 */
using Office.Chart;

namespace Office.Chart
{
	class IAxisOrder
	{
	}

	internal class ReversedOrder : IAxisOrder 
	{		
	}

	internal class RegularOrder : IAxisOrder
	{
	}
}
