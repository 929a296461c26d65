/*
 * One shared dialog where the user picks a dump type by pressing one of four buttons; each button
 * stores its value in _usbDumpTypes and then calls Close. Instance creates the form on first
 * access and returns the same object on every later access. When the close reason is UserClosing,
 * OnFormClosing hides the form instead of letting it close. Because VisibleChanged resets the
 * choice to None each time the form is shown, callers should read SelectedUSBDumpType after the
 * dialog goes away.
 */
using System;
using System.ComponentModel;
using Components.AutoStrings;
using System.Windows.Forms;
using Common.Resources;

namespace Presentation.Services.USBDumper.View
{
	public class USBDumperSelectionDialog : AutoStringsForm
	{
		#region Properties

		public USBDumpTypes SelectedUSBDumpType
		{
			get { return _usbDumpTypes; }
			set { _usbDumpTypes = value; }
		}

		#endregion

		#region Variables

		private USBDumpTypes _usbDumpTypes;

		#endregion

		/// <summary>
		/// Holds the single dialog that Instance hands out; hiding on user close lets this one
		/// object be shown again.
		/// </summary>
		private static USBDumperSelectionDialog _instance;

		private USBDumperSelectionDialog()
		{
			InitializeComponent();
		}

		public static USBDumperSelectionDialog Instance
		{
			get
			{
				if (_instance == null)
					_instance = new USBDumperSelectionDialog();

				return _instance;
			}
		}

		#region OnFormClosing: hide the modeless dialog instead of disposing it

		/// <summary>
		/// With UserClosing the close is cancelled and the form is hidden, so the instance
		/// survives; for any other reason, such as application exit, the close goes ahead.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
			base.OnFormClosing(e);
		}

		#endregion

		/// <summary>
		/// The value is stored before Close so that it is already set when the closing path runs.
		/// </summary>
		private void OnButtonTomTom_Click(object sender, EventArgs e)
		{
			_usbDumpTypes = USBDumpTypes.TomTomGPS;
			Close();
		}

		private void OnButtonGarmin_Click(object sender, EventArgs e)
		{
			_usbDumpTypes = USBDumpTypes.GarminGPS;
			Close();
		}

		private void OnButtonUSB_Click(object sender, EventArgs e)
		{
			_usbDumpTypes = USBDumpTypes.MassStorageDevice;
			Close();
		}

		private void OnButtonMio_Clicked(object sender, EventArgs e)
		{
			_usbDumpTypes = USBDumpTypes.MioGPS;
			Close();
		}

		/// <summary>
		/// If the user dismisses the window without pressing a button, the selection read
		/// afterwards is still None.
		/// </summary>
		private void USBDumperSelectionDialog_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
			{
				_usbDumpTypes = USBDumpTypes.None;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private IContainer components;

		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(USBDumperSelectionDialog));
            this.buttonGarmin = new System.Windows.Forms.Button();
            this.buttonUSB = new System.Windows.Forms.Button();
            this.buttonTomTom = new System.Windows.Forms.Button();
            this.buttonMio = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonGarmin
            // 
            this.buttonGarmin.Location = new System.Drawing.Point(14, 12);
            this.buttonGarmin.Margin = new System.Windows.Forms.Padding(10, 15, 10, 3);
            this.buttonGarmin.Name = "buttonGarmin";
            this.buttonGarmin.Size = new System.Drawing.Size(160, 40);
            this.buttonGarmin.TabIndex = 4;
            this.buttonGarmin.Text = global::Common.Resources.ResourceService.GetString("GeneralGarmin");
            this.buttonGarmin.UseVisualStyleBackColor = true;
            this.buttonGarmin.Click += new System.EventHandler(this.OnButtonGarmin_Click);
            // 
            // buttonUSB
            // 
            this.buttonUSB.Location = new System.Drawing.Point(184, 63);
            this.buttonUSB.Margin = new System.Windows.Forms.Padding(10, 15, 10, 3);
            this.buttonUSB.Name = "buttonUSB";
            this.buttonUSB.Size = new System.Drawing.Size(160, 40);
            this.buttonUSB.TabIndex = 3;
            this.buttonUSB.Text = global::Common.Resources.ResourceService.GetString("GeneralUSBMassStorageDevice");
            this.buttonUSB.UseVisualStyleBackColor = true;
            this.buttonUSB.Click += new System.EventHandler(this.OnButtonUSB_Click);
            // 
            // buttonTomTom
            // 
            this.buttonTomTom.Location = new System.Drawing.Point(184, 12);
            this.buttonTomTom.Margin = new System.Windows.Forms.Padding(10, 15, 10, 3);
            this.buttonTomTom.Name = "buttonTomTom";
            this.buttonTomTom.Size = new System.Drawing.Size(160, 40);
            this.buttonTomTom.TabIndex = 5;
            this.buttonTomTom.Text = global::Common.Resources.ResourceService.GetString("GeneralTomTom");
            this.buttonTomTom.UseVisualStyleBackColor = true;
            this.buttonTomTom.Click += new System.EventHandler(this.OnButtonTomTom_Click);
            // 
            // buttonMio
            // 
            this.buttonMio.Location = new System.Drawing.Point(14, 63);
            this.buttonMio.Margin = new System.Windows.Forms.Padding(10, 15, 10, 3);
            this.buttonMio.Name = "buttonMio";
            this.buttonMio.Size = new System.Drawing.Size(160, 40);
            this.buttonMio.TabIndex = 6;
            this.buttonMio.Text = global::Common.Resources.ResourceService.GetString("GeneralMio");
            this.buttonMio.UseVisualStyleBackColor = true;
            this.buttonMio.Click += new System.EventHandler(this.OnButtonMio_Clicked);
            // 
            // USBDumperSelectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(357, 117);
            this.Controls.Add(this.buttonMio);
            this.Controls.Add(this.buttonGarmin);
            this.Controls.Add(this.buttonUSB);
            this.Controls.Add(this.buttonTomTom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "USBDumperSelectionDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = global::Common.Resources.ResourceService.GetString("ClientServicesUSBDumperUSBDumperSelectionDialogTitle"); ;
            this.VisibleChanged += new System.EventHandler(this.USBDumperSelectionDialog_VisibleChanged);
            this.ResumeLayout(false);

        }

		private System.Windows.Forms.Button buttonGarmin;
		private System.Windows.Forms.Button buttonUSB;
		private System.Windows.Forms.Button buttonTomTom;
		private System.Windows.Forms.Button buttonMio;

		#endregion
	}
}
