using System.Windows.Forms.Integration;
using Presentation.Core;
using Presentation.DataDisplay.PropertiesView;
using Components.PropertiesView;
using Components.PropertiesView.Model;
using Common.Resources;
using WPFComponents.Utils;


namespace Presentation.DataDisplay.PropertiesView
{
	/// <summary>
	/// Content that hosts the properties control inside a Properties view
	/// </summary>
	internal class PropertiesDataDisplayViewContent : AbstractViewContent<PropertiesDataDisplayController>
	{
		/// <summary>
		/// The properties control is Windows Forms, so it is hosted in a WPF interop host.
		/// </summary>
		private readonly WindowsFormsHost _windowsFormsHost;
		
		//it's already wrapped by a panel, so we need this reference to unload the object during dispose
		private readonly PropertiesControl _propertiesControl;

		public PropertiesDataDisplayViewContent()
		{
			Title = ResourceService.GetString("GlobalProperties");

			_propertiesControl = new PropertiesControl {
				Dock = System.Windows.Forms.DockStyle.Fill,
				CheckBoxes = true
			};
			
			Content = _windowsFormsHost = new WindowsFormsHost {
				Child = _propertiesControl
			};
		}

		public void SetProperties(PropertyStore propertyStore)
		{
			_propertiesControl.Bind(propertyStore);
		}

		public void SetSelection(SelectionParams selectionParams)
		{
			_propertiesControl.SetSelection(selectionParams);
		}

		/// <summary>
		/// The host is disposed first, then the helper runs on it, then the hosted control is
		/// disposed, since the panel wrapping it would not release it otherwise.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				_windowsFormsHost.Dispose();
				DisposeHelper.DisposeWindowsFormsHost(_windowsFormsHost);
				_propertiesControl.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
