using Common.Resources;
namespace WPFComponents.Services.USBDumper.View
{
    partial class USBDumperSelectionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resourceManager = new System.ComponentModel.ComponentResourceManager(typeof(USBDumperSelectionDialog));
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
            this.buttonGarmin.Text = ResourceService.GetString("GeneralGarmin");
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
            this.buttonUSB.Text = ResourceService.GetString("GeneralUSBMassStorageDevice");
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
            this.buttonTomTom.Text = ResourceService.GetString("GeneralTomTom");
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
            this.buttonMio.Text = ResourceService.GetString("GeneralMio");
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
            this.Icon = ((System.Drawing.Icon)(resourceManager.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "USBDumperSelectionDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = ResourceService.GetString("ClientServicesUSBDumperUSBDumperSelectionDialogTitle");
            this.VisibleChanged += new System.EventHandler(this.USBDumperSelectionDialog_VisibleChanged);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Button buttonGarmin;
        private System.Windows.Forms.Button buttonUSB;
        private System.Windows.Forms.Button buttonTomTom;
        private System.Windows.Forms.Button buttonMio;
    }
}
