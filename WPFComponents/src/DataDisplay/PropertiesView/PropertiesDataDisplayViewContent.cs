/*
 * Hosts a Windows Forms properties control inside WPF. The constructor creates the control with
 * check boxes, wraps it in a WindowsFormsHost and makes the host the view's content. SetProperties
 * and SetSelection pass data straight to that control, and Dispose releases the host and the
 * control when disposing is true.
 */
using System.Windows.Forms.Integration;
using Common.Resources;
using Components.PropertiesView;
using Components.PropertiesView.Model;
using Infrastructure;
using WPFComponents.Core;

namespace WPFComponents.DataDisplay.PropertiesView
{
    internal class PropertiesDataDisplayViewContent : AbstractViewContent<PropertiesDataDisplayController>
    {
        private readonly WindowsFormsHost _windowsFormsHost;
        private readonly PropertiesControl _propertiesControl;

        public PropertiesDataDisplayViewContent()
        {
            this.Title = ResourceService.GetString("GlobalProperties");
            _propertiesControl = new PropertiesControl
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                CheckBoxes = true,
            };

            _windowsFormsHost = new WindowsFormsHost
            {
                Child = _propertiesControl,
            };

            Content = _windowsFormsHost;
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
        /// Releases the host, runs the host helper, then releases the hosted control; the base is
        /// called last in both the disposing and finalizer paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _windowsFormsHost.Dispose();
                Utils.DisposeHelper.DisposeWindowsFormsHost(_windowsFormsHost);

                _propertiesControl.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
