using System;
using System.Collections;
using System.Collections.Generic;

namespace Office.Chart.Internals
{
    /// <summary>
    /// Provides the number of data values in a set of internal series
    /// </summary>
    internal class StackedDisplayInformation :INumericChartDisplayInformation
    {
        // MaxIndex is the maximum index (+1) into the data set of 'Values'
        // from all the series in the SeriesCollection that was passed in
        // in the constructor.
        private readonly int maxIndex;

        /// <summary>
        /// Scans every point index of every series; the series must implement
        /// INumericValuesProvider or the cast throws.
        /// </summary>
        public StackedDisplayInformation(IEnumerable series)
        {
            foreach (Series dataSeries in series)
            {                
                foreach (NumericValue point in ((INumericValuesProvider)dataSeries).GetValues())
                    maxIndex = Math.Max(maxIndex, point.Index);
            }
        }

        /// <summary>
        /// Count is the highest index plus one, e.g. indices 0, 3 and 7 give 8. With no series or
        /// no points maxIndex stays 0, so Count is still 1.
        /// </summary>
        public int Count { get { return maxIndex + 1; } }
    }
}
