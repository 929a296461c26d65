/*
 * Counts category slots for clustered charts as the highest value index across all series, plus
 * one; every series must implement INumericValuesProvider, or the cast throws
 * InvalidCastException.
 */
using System.Collections.Generic;
using System;

namespace Office.Chart.Internals
{
    internal class ClusteredDisplayInformation : INumericChartDisplayInformation
    {
        private readonly int maxIndex = 0;

        public ClusteredDisplayInformation(System.Collections.IEnumerable series)
        {

            foreach (Series serie in series)
            {
                foreach (NumericValue value in ((INumericValuesProvider)serie).GetValues())
                {
                    this.maxIndex = Math.Max(this.maxIndex, value.Index);
                }
            }
        }

        #region INumericChartDisplayInformation Members

        /// <summary>
        /// Indices 0, 2 and 4 give a Count of 5; with no values at all, maxIndex stays 0 and Count
        /// is 1.
        /// </summary>
        public int Count
        {
            get { return this.maxIndex + 1; }
        }

        #endregion
    }
}
