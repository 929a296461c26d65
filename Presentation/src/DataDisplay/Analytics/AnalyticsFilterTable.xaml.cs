/*
 * Code-behind for a WPF control that loads its markup and exposes its data grid through a
 * property.
 */
using WPFComponents.Controls.Grid;

namespace Presentation.DataDisplay.Analytics
{
	/// <summary>
	///     Interaction logic for AnalyticsFilterTable.xaml
	/// </summary>
	public partial class AnalyticsFilterTable
	{
		public AnalyticsFilterTable()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Getter only, so callers can configure the grid but not replace it.
		/// </summary>
		public MSDataGrid Grid
		{
			get { return _grid; }
		}
	}
}
