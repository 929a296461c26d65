/*
 * Reports numeric display information for a pie series, whose Count is always one.
 */
using Office.Chart.Internals;

namespace Office.Chart {
	class PieChartDisplayInformation : INumericChartDisplayInformation {
		public PieChartDisplayInformation(PieSeries s) { }

		public int Count {
			get { return 1; }
		}
	}
}
