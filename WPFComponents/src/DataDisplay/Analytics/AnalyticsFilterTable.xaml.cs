/*
 * Loads the control's markup when it is built and gives callers the MSDataGrid inside it through
 * the read-only Grid property.
 */
using System.Windows;
using System.Windows.Controls;

using WPFComponents.Controls.Grid;



namespace WPFComponents.DataDisplay.Analytics
{
	public partial class AnalyticsFilterTable : UserControl
	{
		public MSDataGrid Grid { get { return _grid; } }

        public AnalyticsFilterTable()
        {
            // The _grid field that Grid returns is set only once this call has run.
            this.InitializeComponent();
        }
    }
}
