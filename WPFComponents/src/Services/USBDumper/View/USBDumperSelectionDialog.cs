using System;
using System.Windows.Forms;
using Common.Resources;

namespace WPFComponents.Services.USBDumper.View
{
    /// <summary>
    /// A dialog for selecting the USB dump type.
    /// </summary>
    public partial class USBDumperSelectionDialog : Components.AutoStrings.AutoStringsForm
    {
        private USBDumpTypes _usbDumpTypes;
        private static USBDumperSelectionDialog _instance;

        /// <summary>
        /// Gets the selected USB dump type for the dialog. 
        /// </summary>
        public USBDumpTypes SelectedUSBDumpType
        {
            get { return _usbDumpTypes; }
            // A value set here lasts only until the dialog is next shown, which resets it to None.
            set { _usbDumpTypes = value; }
        }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="USBDumperSelectionDialog"/> class.
        /// </summary>
        private USBDumperSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the single instance of the dialog.
        /// </summary>
        public static USBDumperSelectionDialog Instance
        {
            get
            {
                if (null == _instance)
                {
                    // Created on first access and reused from then on. The constructor is private,
                    // so this is the only way to get the dialog.
                    _instance = new USBDumperSelectionDialog();
                }
                return _instance;
            }
        }

        #endregion
        #region Overriden methods

        /// <summary>
        /// Hides the form instead of closing it when the user closes it.
        /// </summary>
        /// <param name="e">A <see cref="FormClosingEventArgs"/> event argument, which contains the event data.</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Do not really close the form, so keep the settings alive.
                e.Cancel = true;
                // The close was cancelled, so without hiding the form would stay on screen. Hiding
                // keeps this single instance and its controls for the next showing.
                Hide();
            }
            base.OnFormClosing(e);
        }

        #endregion

        #region Events

        /// <summary>
        /// Event handler for setting the selected USB dump type to TomTom.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonTomTom_Click(object sender, EventArgs e)
        {
            // The value is set before Close because Close only hides the form, and the caller
            // reads SelectedUSBDumpType afterwards. Hiding does not reset it, since the reset only
            // happens when Visible becomes true.
            _usbDumpTypes = USBDumpTypes.TomTomGPS;
            Close();

        }

        /// <summary>
        /// Event handler for setting the selected USB dump type to Garmin.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonGarmin_Click(object sender, EventArgs e)
        {
            _usbDumpTypes = USBDumpTypes.GarminGPS;
            Close();
        }

        /// <summary>
        /// Event handler for setting the selected USB dump type to mass storage device.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonUSB_Click(object sender, EventArgs e)
        {
            _usbDumpTypes = USBDumpTypes.MassStorageDevice;
            Close();            
        }

        /// <summary>
        /// Event handler for setting the selected USB dump type to Mio.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonMio_Clicked(object sender, EventArgs e)
        {
            _usbDumpTypes = USBDumpTypes.MioGPS;
            Close();
        }

        /// <summary>
        /// Event handler for visible change, to set the selected USB dump type to None
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void USBDumperSelectionDialog_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                // Runs each time the dialog is shown, so a pick from an earlier showing never
                // carries over. Closing with the title-bar button changes nothing, so the caller
                // then reads None.
                _usbDumpTypes = USBDumpTypes.None;
            }
        }

        #endregion

    }
}
