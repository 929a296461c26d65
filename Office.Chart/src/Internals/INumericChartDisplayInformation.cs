namespace Office.Chart.Internals
{
    /// <summary>
    /// Provides display information for the chart
    /// </summary>
	internal interface INumericChartDisplayInformation
	{
        /// <summary>
        /// Gets the number of items to show
        /// </summary>
		int Count { get; }
	}
}
