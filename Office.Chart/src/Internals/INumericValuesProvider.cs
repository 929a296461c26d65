namespace Office.Chart.Internals
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides Numeric Values
    /// </summary>
	public interface INumericValuesProvider
	{
        /// <summary>
        /// Returns the numeric values
        /// </summary>
		IEnumerable<NumericValue> GetValues();

        /// <summary>
        /// Occurs when the Values are changed
        /// </summary>
		event EventHandler ValueChanged;
	}
}
