/*
 * Loads the control's markup when it is built and gives callers its Infragistics dock manager and
 * the analytics filter content pane through read-only properties.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;

namespace WPFComponents.DataDisplay.Analytics
{
	/// <summary>
	/// Interaction logic for DataGridWithAnalyticsControl.xaml
	/// </summary>
	public partial class DataGridWithAnalyticsControl : UserControl
	{
		public XamDockManager DockManager { get { return dockManager; } }
		public ContentPane AnalyticsFilterPane { get { return analyticsFilterHost; } }
		/// <summary>
		/// Both properties return fields that InitializeComponent sets, so they are unset until it
		/// runs.
		/// </summary>
		public DataGridWithAnalyticsControl() { this.InitializeComponent(); }
	}
}
