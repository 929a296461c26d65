using Common.Resources;
using Components.AutoStrings;

namespace WPFComponents.DataDisplay.Hex.Dialogs
{
    /// <summary>
    /// Bookmarks window for the hex view
    /// </summary>
    partial class BookmarkWindow : AutoStringsForm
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
            this.labelDescription = new System.Windows.Forms.Label();
            this.textBoxDescription = new System.Windows.Forms.TextBox();
            this.groupBoxLocation = new System.Windows.Forms.GroupBox();
            this.comboBoxBase = new System.Windows.Forms.ComboBox();
            this.labelBase = new System.Windows.Forms.Label();
            this.textBoxLength = new System.Windows.Forms.TextBox();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.labelLength = new System.Windows.Forms.Label();
            this.labelAddress = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxColor = new System.Windows.Forms.GroupBox();
            this.pictureBoxBgColor = new System.Windows.Forms.PictureBox();
            this.pictureBoxTextColor = new System.Windows.Forms.PictureBox();
            this.buttonColorText = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonColorBg = new System.Windows.Forms.Button();
            this.labelColorBg = new System.Windows.Forms.Label();
            this.textBoxNotes = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxValue = new System.Windows.Forms.TextBox();
            this.comboBoxShowAs = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBoxLocation.SuspendLayout();
            this.groupBoxColor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBgColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTextColor)).BeginInit();
            this.SuspendLayout();
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(10, 11);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(35, 13);
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = ResourceService.GetString("GlobalName");
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Location = new System.Drawing.Point(117, 8);
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new System.Drawing.Size(305, 20);
            this.textBoxDescription.TabIndex = 1;
            // 
            // groupBoxLocation
            // 
            this.groupBoxLocation.Controls.Add(this.comboBoxBase);
            this.groupBoxLocation.Controls.Add(this.labelBase);
            this.groupBoxLocation.Controls.Add(this.textBoxLength);
            this.groupBoxLocation.Controls.Add(this.textBoxAddress);
            this.groupBoxLocation.Controls.Add(this.labelLength);
            this.groupBoxLocation.Controls.Add(this.labelAddress);
            this.groupBoxLocation.Location = new System.Drawing.Point(9, 180);
            this.groupBoxLocation.Name = "groupBoxLocation";
            this.groupBoxLocation.Size = new System.Drawing.Size(522, 74);
            this.groupBoxLocation.TabIndex = 2;
            this.groupBoxLocation.TabStop = false;
            this.groupBoxLocation.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowLocation");
            // 
            // comboBoxBase
            // 
            this.comboBoxBase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBase.Location = new System.Drawing.Point(386, 18);
            this.comboBoxBase.Name = "comboBoxBase";
            this.comboBoxBase.Size = new System.Drawing.Size(120, 21);
            this.comboBoxBase.TabIndex = 5;
            this.comboBoxBase.SelectedIndexChanged += new System.EventHandler(this.comboBoxBase_SelectedIndexChanged);
            // 
            // labelBase
            // 
            this.labelBase.AutoSize = true;
            this.labelBase.Location = new System.Drawing.Point(309, 22);
            this.labelBase.Name = "labelBase";
            this.labelBase.Size = new System.Drawing.Size(31, 13);
            this.labelBase.TabIndex = 6;
            this.labelBase.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowLocationBase");
            // 
            // textBoxLength
            // 
            this.textBoxLength.Location = new System.Drawing.Point(108, 45);
            this.textBoxLength.Name = "textBoxLength";
            this.textBoxLength.Size = new System.Drawing.Size(90, 20);
            this.textBoxLength.TabIndex = 4;
            this.textBoxLength.TextChanged += new System.EventHandler(this.comboBoxShowAs_SelectedIndexChanged);
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.Location = new System.Drawing.Point(108, 19);
            this.textBoxAddress.Name = "textBoxAddress";
            this.textBoxAddress.Size = new System.Drawing.Size(90, 20);
            this.textBoxAddress.TabIndex = 3;
            this.textBoxAddress.TextChanged += new System.EventHandler(this.comboBoxShowAs_SelectedIndexChanged);
            // 
            // labelLength
            // 
            this.labelLength.AutoSize = true;
            this.labelLength.Location = new System.Drawing.Point(5, 48);
            this.labelLength.Name = "labelLength";
            this.labelLength.Size = new System.Drawing.Size(40, 13);
            this.labelLength.TabIndex = 4;
            this.labelLength.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowLocationLength");
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.Location = new System.Drawing.Point(5, 22);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new System.Drawing.Size(45, 13);
            this.labelAddress.TabIndex = 3;
            this.labelAddress.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowLocationAddress");
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(446, 8);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(102, 23);
            this.buttonOk.TabIndex = 8;
            this.buttonOk.Text = ResourceService.GetString("GlobalOK");
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(446, 36);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(102, 23);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = ResourceService.GetString("GlobalCancel");
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // groupBoxColor
            // 
            this.groupBoxColor.Controls.Add(this.pictureBoxBgColor);
            this.groupBoxColor.Controls.Add(this.pictureBoxTextColor);
            this.groupBoxColor.Controls.Add(this.buttonColorText);
            this.groupBoxColor.Controls.Add(this.label1);
            this.groupBoxColor.Controls.Add(this.buttonColorBg);
            this.groupBoxColor.Controls.Add(this.labelColorBg);
            this.groupBoxColor.Location = new System.Drawing.Point(9, 260);
            this.groupBoxColor.Name = "groupBoxColor";
            this.groupBoxColor.Size = new System.Drawing.Size(522, 58);
            this.groupBoxColor.TabIndex = 6;
            this.groupBoxColor.TabStop = false;
            this.groupBoxColor.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowColors");
            // 
            // pictureBoxBgColor
            // 
            this.pictureBoxBgColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxBgColor.Location = new System.Drawing.Point(108, 25);
            this.pictureBoxBgColor.Name = "pictureBoxBgColor";
            this.pictureBoxBgColor.Size = new System.Drawing.Size(22, 22);
            this.pictureBoxBgColor.TabIndex = 15;
            this.pictureBoxBgColor.TabStop = false;
            // 
            // pictureBoxTextColor
            // 
            this.pictureBoxTextColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxTextColor.Location = new System.Drawing.Point(379, 25);
            this.pictureBoxTextColor.Name = "pictureBoxTextColor";
            this.pictureBoxTextColor.Size = new System.Drawing.Size(22, 22);
            this.pictureBoxTextColor.TabIndex = 14;
            this.pictureBoxTextColor.TabStop = false;
            // 
            // buttonColorText
            // 
            this.buttonColorText.Location = new System.Drawing.Point(407, 25);
            this.buttonColorText.Name = "buttonColorText";
            this.buttonColorText.Size = new System.Drawing.Size(86, 23);
            this.buttonColorText.TabIndex = 7;
            this.buttonColorText.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowColorsChange");
            this.buttonColorText.UseVisualStyleBackColor = true;
            this.buttonColorText.Click += new System.EventHandler(this.buttonColorText_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(280, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(28, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowColorsText");
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonColorBg
            // 
            this.buttonColorBg.Location = new System.Drawing.Point(136, 25);
            this.buttonColorBg.Name = "buttonColorBg";
            this.buttonColorBg.Size = new System.Drawing.Size(87, 23);
            this.buttonColorBg.TabIndex = 6;
            this.buttonColorBg.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowColorsChange");
            this.buttonColorBg.UseVisualStyleBackColor = true;
            this.buttonColorBg.Click += new System.EventHandler(this.buttonColorBg_Click);
            // 
            // labelColorBg
            // 
            this.labelColorBg.AutoSize = true;
            this.labelColorBg.Location = new System.Drawing.Point(6, 30);
            this.labelColorBg.Name = "labelColorBg";
            this.labelColorBg.Size = new System.Drawing.Size(65, 13);
            this.labelColorBg.TabIndex = 9;
            this.labelColorBg.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowColorsBackground") ?? "";
            // 
            // textBoxNotes
            // 
            this.textBoxNotes.AcceptsReturn = true;
            this.textBoxNotes.Location = new System.Drawing.Point(117, 34);
            this.textBoxNotes.Multiline = true;
            this.textBoxNotes.Name = "textBoxNotes";
            this.textBoxNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxNotes.Size = new System.Drawing.Size(305, 39);
            this.textBoxNotes.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowDescription");
            // 
            // textBoxValue
            // 
            this.textBoxValue.AcceptsReturn = true;
            this.textBoxValue.Location = new System.Drawing.Point(11, 79);
            this.textBoxValue.Multiline = true;
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.ReadOnly = true;
            this.textBoxValue.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxValue.Size = new System.Drawing.Size(411, 86);
            this.textBoxValue.TabIndex = 10;
            // 
            // comboBoxShowAs
            // 
            this.comboBoxShowAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxShowAs.Items.AddRange(new object[] {
            "Hex",
            "ASCII",
            "Unicode",
            "UTF8",
            "7Bit"});
            this.comboBoxShowAs.Location = new System.Drawing.Point(446, 98);
            this.comboBoxShowAs.Name = "comboBoxShowAs";
            this.comboBoxShowAs.Size = new System.Drawing.Size(102, 21);
            this.comboBoxShowAs.TabIndex = 11;
            this.comboBoxShowAs.SelectedIndexChanged += new System.EventHandler(this.comboBoxShowAs_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(443, 82);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 13);
            this.label3.TabIndex = 12;
            this.label3.Text = ResourceService.GetString("PresentationDataDisplayHexDialogsShowAs");
            // 
            // BookmarkWindow
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(560, 330);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBoxShowAs);
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.textBoxNotes);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBoxColor);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.groupBoxLocation);
            this.Controls.Add(this.textBoxDescription);
            this.Controls.Add(this.labelDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "BookmarkWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowTitle");
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HexViewWindowBookmark_FormClosing);
            this.groupBoxLocation.ResumeLayout(false);
            this.groupBoxLocation.PerformLayout();
            this.groupBoxColor.ResumeLayout(false);
            this.groupBoxColor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBgColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTextColor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.TextBox textBoxDescription;
        private System.Windows.Forms.GroupBox groupBoxLocation;
        private System.Windows.Forms.TextBox textBoxLength;
        private System.Windows.Forms.TextBox textBoxAddress;
        private System.Windows.Forms.Label labelLength;
        private System.Windows.Forms.Label labelAddress;
        private System.Windows.Forms.ComboBox comboBoxBase;
        private System.Windows.Forms.Label labelBase;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxColor;
        private System.Windows.Forms.Label labelColorBg;
        private System.Windows.Forms.Button buttonColorText;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonColorBg;
        private System.Windows.Forms.PictureBox pictureBoxBgColor;
        private System.Windows.Forms.PictureBox pictureBoxTextColor;
        private System.Windows.Forms.TextBox textBoxNotes;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxValue;
        private System.Windows.Forms.ComboBox comboBoxShowAs;
        private System.Windows.Forms.Label label3;
    }
}
