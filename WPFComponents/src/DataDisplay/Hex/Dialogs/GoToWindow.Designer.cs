namespace WPFComponents.DataDisplay.Hex.Dialogs {
    using System.Windows.Forms;
    using Common.Resources;

    internal partial class GoToWindow {
        private System.ComponentModel.IContainer components;

        private GroupBox groupBoxOffset;
        private RadioButton radioButtonHex;
        private RadioButton radioButtonDec;
        private TextBox textBoxOffset;
        private GroupBox groupBoxFrom;
        private RadioButton radioButtonBeginning;
        private RadioButton radioButtonEnd;
        private RadioButton radioButtonCurrent;
        private System.Windows.Forms.Button buttonGo;
        private System.Windows.Forms.Button buttonCancel;

        #region Codice generato da Progettazione Windows Form

        private void InitializeComponent() {
            this.groupBoxOffset = new System.Windows.Forms.GroupBox();
            this.radioButtonHex = new System.Windows.Forms.RadioButton();
            this.radioButtonDec = new System.Windows.Forms.RadioButton();
            this.textBoxOffset = new System.Windows.Forms.TextBox();
            this.groupBoxFrom = new System.Windows.Forms.GroupBox();
            this.radioButtonEnd = new System.Windows.Forms.RadioButton();
            this.radioButtonCurrent = new System.Windows.Forms.RadioButton();
            this.radioButtonBeginning = new System.Windows.Forms.RadioButton();
            this.buttonGo = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxOffset.SuspendLayout();
            this.groupBoxFrom.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxOffset
            // 
            this.groupBoxOffset.Controls.Add(this.radioButtonHex);
            this.groupBoxOffset.Controls.Add(this.radioButtonDec);
            this.groupBoxOffset.Controls.Add(this.textBoxOffset);
            this.groupBoxOffset.Location = new System.Drawing.Point(8, 11);
            this.groupBoxOffset.Name = "groupBoxOffset";
            this.groupBoxOffset.Size = new System.Drawing.Size(203, 69);
            this.groupBoxOffset.TabIndex = 0;
            this.groupBoxOffset.TabStop = false;
            this.groupBoxOffset.Text = ResourceService.GetString("GlobalOffset");
            // 
            // radioButtonHex
            // 
            this.radioButtonHex.AutoSize = true;
            this.radioButtonHex.Location = new System.Drawing.Point(120, 46);
            this.radioButtonHex.Name = "radioButtonHex";
            this.radioButtonHex.Size = new System.Drawing.Size(44, 17);
            this.radioButtonHex.TabIndex = 2;
            this.radioButtonHex.TabStop = true;
            this.radioButtonHex.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetHex");
            this.radioButtonHex.UseVisualStyleBackColor = true;
            this.radioButtonHex.CheckedChanged += new System.EventHandler(this.OnRadioButtonTypeCheckedChanged);
            // 
            // radioButtonDec
            // 
            this.radioButtonDec.AutoSize = true;
            this.radioButtonDec.Checked = true;
            this.radioButtonDec.Location = new System.Drawing.Point(7, 46);
            this.radioButtonDec.Name = "radioButtonDec";
            this.radioButtonDec.Size = new System.Drawing.Size(63, 17);
            this.radioButtonDec.TabIndex = 1;
            this.radioButtonDec.TabStop = true;
            this.radioButtonDec.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetDecimal");
            this.radioButtonDec.UseVisualStyleBackColor = true;
            this.radioButtonDec.CheckedChanged += new System.EventHandler(this.OnRadioButtonTypeCheckedChanged);
            // 
            // textBoxOffset
            // 
            this.textBoxOffset.Location = new System.Drawing.Point(7, 20);
            this.textBoxOffset.MaxLength = 10;
            this.textBoxOffset.Name = "textBoxOffset";
            this.textBoxOffset.Size = new System.Drawing.Size(190, 20);
            this.textBoxOffset.TabIndex = 0;
            // 
            // groupBoxFrom
            // 
            this.groupBoxFrom.Controls.Add(this.radioButtonEnd);
            this.groupBoxFrom.Controls.Add(this.radioButtonCurrent);
            this.groupBoxFrom.Controls.Add(this.radioButtonBeginning);
            this.groupBoxFrom.Location = new System.Drawing.Point(217, 11);
            this.groupBoxFrom.Name = "groupBoxFrom";
            this.groupBoxFrom.Size = new System.Drawing.Size(220, 100);
            this.groupBoxFrom.TabIndex = 1;
            this.groupBoxFrom.TabStop = false;
            this.groupBoxFrom.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetFrom");
            // 
            // radioButtonEnd
            // 
            this.radioButtonEnd.AutoSize = true;
            this.radioButtonEnd.Location = new System.Drawing.Point(8, 73);
            this.radioButtonEnd.Name = "radioButtonEnd";
            this.radioButtonEnd.Size = new System.Drawing.Size(72, 17);
            this.radioButtonEnd.TabIndex = 5;
            this.radioButtonEnd.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetFromEnd");
            this.radioButtonEnd.UseVisualStyleBackColor = true;
            // 
            // radioButtonCurrent
            // 
            this.radioButtonCurrent.AutoSize = true;
            this.radioButtonCurrent.Checked = true;
            this.radioButtonCurrent.Location = new System.Drawing.Point(8, 46);
            this.radioButtonCurrent.Name = "radioButtonCurrent";
            this.radioButtonCurrent.Size = new System.Drawing.Size(98, 17);
            this.radioButtonCurrent.TabIndex = 4;
            this.radioButtonCurrent.TabStop = true;
            this.radioButtonCurrent.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetFromCurrent");
            this.radioButtonCurrent.UseVisualStyleBackColor = true;
            // 
            // radioButtonBeginning
            // 
            this.radioButtonBeginning.AutoSize = true;
            this.radioButtonBeginning.Location = new System.Drawing.Point(8, 19);
            this.radioButtonBeginning.Name = "radioButtonBeginning";
            this.radioButtonBeginning.Size = new System.Drawing.Size(100, 17);
            this.radioButtonBeginning.TabIndex = 3;
            this.radioButtonBeginning.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetFromBegin");
            this.radioButtonBeginning.UseVisualStyleBackColor = true;
            // 
            // buttonGo
            // 
            this.buttonGo.Location = new System.Drawing.Point(8, 88);
            this.buttonGo.Name = "buttonGo";
            this.buttonGo.Size = new System.Drawing.Size(94, 23);
            this.buttonGo.TabIndex = 2;
            this.buttonGo.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToOffsetGo");
            this.buttonGo.UseVisualStyleBackColor = true;
            this.buttonGo.Click += new System.EventHandler(this.buttonGo_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(120, 88);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(91, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = ResourceService.GetString("GlobalCancel");
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // GoToWindow
            // 
            this.AcceptButton = this.buttonGo;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(446, 120);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonGo);
            this.Controls.Add(this.groupBoxFrom);
            this.Controls.Add(this.groupBoxOffset);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GoToWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToTitle");
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HexViewWindowGoTo_FormClosing);
            this.groupBoxOffset.ResumeLayout(false);
            this.groupBoxOffset.PerformLayout();
            this.groupBoxFrom.ResumeLayout(false);
            this.groupBoxFrom.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
