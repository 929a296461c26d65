/*
 * Properties panel that hosts the Windows Forms PropertiesControl inside a WPF WindowsFormsHost
 * and fills it by binding the PropertyStore passed to SetProperties.
 */
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Components.PropertiesView;
using Components.PropertiesView.Model;
using Presentation.Core;
using Common.Resources;

namespace Presentation.DataDisplay.PropertiesView
{
    internal class MetaDataDisplayViewContent : AbstractViewContent<MetaDataDataDisplayController>
    {
        #region Members

        private readonly WindowsFormsHost _windowsFormsHost;
        private readonly PropertiesControl _propertiesControl;

        #endregion

        /// <summary>
        /// The control fills the host and shows no check boxes; the host becomes the view's
        /// Content, and the title comes from the "GlobalProperties" resource.
        /// </summary>
        public MetaDataDisplayViewContent ()
        {
            Title = ResourceService.GetString ("GlobalProperties");

            _propertiesControl = new PropertiesControl
                                     {
                                         Dock = System.Windows.Forms.DockStyle.Fill,
                                         CheckBoxes = false
                                     };
            Content = _windowsFormsHost = new WindowsFormsHost { Child = _propertiesControl };
        }

        public void SetProperties(PropertyStore propertyStore)
        {
            _propertiesControl.Bind(propertyStore);
        }

        #region Overrides of AbstractViewContent

        /// <summary>
        /// An explicit dispose tears down the host, then the hosted control and the controller's
        /// event subscriptions; the base dispose runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _windowsFormsHost.Dispose();
                WPFComponents.Utils.DisposeHelper.DisposeWindowsFormsHost(_windowsFormsHost);
                _propertiesControl.Dispose();
                Controller.UnregisterEvents();
            }
            
            base.Dispose(disposing);
        }

        #endregion
    }
}
