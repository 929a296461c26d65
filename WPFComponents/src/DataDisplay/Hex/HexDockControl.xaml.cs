/*
 * Exposes the dock manager, two Windows Forms hosts and three content panes built by the XAML
 * layout as read-only properties, so outside code can fill them.
 */
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace WPFComponents.DataDisplay.Hex
{
	/// <summary>
	/// Interaction logic for HexDockControl.xaml
	/// </summary>
	public partial class HexDockControl : UserControl
	{
		public Infragistics.Windows.DockManager.XamDockManager DockManager
		{
			get { return dockManager; }
		}

		public System.Windows.Forms.Integration.WindowsFormsHost ToolStripHost
		{
			get { return toolStripHost; }
		}
		
		public System.Windows.Forms.Integration.WindowsFormsHost StatusStripHost
		{
			get { return statusStripHost; }
		}
		
		public Infragistics.Windows.DockManager.ContentPane ValuesPane
		{
			get { return valuesHost; }
		}
		
		public Infragistics.Windows.DockManager.ContentPane BookmarksPane
		{
			get { return bookmarksHost; }
		}
		
		public Infragistics.Windows.DockManager.ContentPane HighlightsPane
		{
			get { return highlightsHost; }
		}
		

		public HexDockControl()
		{
			// Builds the XAML tree and assigns the named fields; the properties return null until
			// this has run.
			InitializeComponent();
		}
	}
}
