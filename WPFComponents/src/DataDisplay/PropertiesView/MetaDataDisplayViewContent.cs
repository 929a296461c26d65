/*
 * Hosts a Windows Forms PropertiesControl inside WPF through a WindowsFormsHost and binds it to a
 * PropertyStore supplied by its controller. Disposing releases the host and the control, then has
 * the controller detach its metadata handlers.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Common.Resources;
using Components.PropertiesView;
using Components.PropertiesView.Model;
using WPFComponents.Core;
using WPFComponents.Utils;

namespace WPFComponents.DataDisplay.PropertiesView
{
    internal class MetaDataDisplayViewContent : AbstractViewContent<MetaDataDataDisplayController>
    {
        private readonly WindowsFormsHost _windowsFormsHost;
        private readonly PropertiesControl _propertiesControl;

        public MetaDataDisplayViewContent()
        {
            Title = ResourceService.GetString("GlobalProperties");
            _propertiesControl = new PropertiesControl {Dock = DockStyle.Fill, CheckBoxes = false};
            Content = _windowsFormsHost = new WindowsFormsHost { Child = _propertiesControl };
        }

        public void SetProperties(PropertyStore propertyStore)
        {
            _propertiesControl.Bind(propertyStore);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _windowsFormsHost.Dispose();
                DisposeHelper.DisposeWindowsFormsHost(_windowsFormsHost);
                _propertiesControl.Dispose();
                // Without this call the controller stays subscribed to the MetaData and its fields
                // after the control is gone.
                Controller.UnregisterEvents();
            }
            base.Dispose(disposing);
        }
    }
}
