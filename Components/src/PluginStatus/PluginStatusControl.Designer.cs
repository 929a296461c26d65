using Common.Resources;

namespace Components.PluginStatus
{
  partial class PluginStatusControl
  {
      private System.ComponentModel.IContainer components = null;

      protected override void Dispose(bool disposing)
      {
          if (disposing && (components != null))
          {
              components.Dispose();
          }
          base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
          this.lblPlugin = new System.Windows.Forms.Label();
          this.panelVerified = new System.Windows.Forms.Panel();
          this.lblVerifiedStatus = new System.Windows.Forms.Label();
          this.picVerifiedIcon = new System.Windows.Forms.PictureBox();
          this.picPluginIcon = new System.Windows.Forms.PictureBox();
          this.lblAuthorName = new System.Windows.Forms.Label();
          this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
          this.lblPluginName = new System.Windows.Forms.Label();
          this.lblVersionName = new System.Windows.Forms.Label();
          this.panelVerified.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.picVerifiedIcon)).BeginInit();
          ((System.ComponentModel.ISupportInitialize)(this.picPluginIcon)).BeginInit();
          this.flowLayoutPanel1.SuspendLayout();
          this.SuspendLayout();
          // 
          // lblPlugin
          // 
          this.lblPlugin.AutoSize = true;
          this.lblPlugin.Location = new System.Drawing.Point(51, 10);
          this.lblPlugin.Name = "lblPlugin";
          this.lblPlugin.Size = new System.Drawing.Size(188, 13);
          this.lblPlugin.TabIndex = 0;
          this.lblPlugin.Text = ResourceService.GetString("ComponentsPluginStatusPlugin");
          // 
          // panelVerified
          // 
          this.panelVerified.BackColor = System.Drawing.SystemColors.Control;
          this.panelVerified.Controls.Add(this.lblVerifiedStatus);
          this.panelVerified.Controls.Add(this.picVerifiedIcon);
          this.panelVerified.Location = new System.Drawing.Point(9, 82);
          this.panelVerified.Name = "panelVerified";
          this.panelVerified.Size = new System.Drawing.Size(365, 24);
          this.panelVerified.TabIndex = 6;
          this.panelVerified.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPanelPaint);
          // 
          // lblVerifiedStatus
          // 
          this.lblVerifiedStatus.AutoSize = true;
          this.lblVerifiedStatus.Location = new System.Drawing.Point(27, 6);
          this.lblVerifiedStatus.Name = "lblVerifiedStatus";
          this.lblVerifiedStatus.Size = new System.Drawing.Size(248, 13);
          this.lblVerifiedStatus.TabIndex = 1;
          this.lblVerifiedStatus.Text = ResourceService.GetString("ComponentsPluginStatusPluginIsVerified");
          // 
          // picVerifiedIcon
          // 
          this.picVerifiedIcon.Location = new System.Drawing.Point(4, 4);
          this.picVerifiedIcon.Name = "picVerifiedIcon";
          this.picVerifiedIcon.Size = new System.Drawing.Size(16, 16);
          this.picVerifiedIcon.TabIndex = 0;
          this.picVerifiedIcon.TabStop = false;
          // 
          // picPluginIcon
          // 
          this.picPluginIcon.Location = new System.Drawing.Point(9, 12);
          this.picPluginIcon.Name = "picPluginIcon";
          this.picPluginIcon.Size = new System.Drawing.Size(32, 32);
          this.picPluginIcon.TabIndex = 3;
          this.picPluginIcon.TabStop = false;
          // 
          // lblAuthorName
          // 
          this.lblAuthorName.AutoSize = true;
          this.lblAuthorName.Location = new System.Drawing.Point(51, 52);
          this.lblAuthorName.Margin = new System.Windows.Forms.Padding(0);
          this.lblAuthorName.Name = "lblAuthorName";
          this.lblAuthorName.Size = new System.Drawing.Size(99, 13);
          this.lblAuthorName.TabIndex = 10;
          this.lblAuthorName.Text = "By DeveloperName";
          // 
          // flowLayoutPanel1
          // 
          this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                      | System.Windows.Forms.AnchorStyles.Right)));
          this.flowLayoutPanel1.AutoSize = true;
          this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this.flowLayoutPanel1.Controls.Add(this.lblPluginName);
          this.flowLayoutPanel1.Controls.Add(this.lblVersionName);
          this.flowLayoutPanel1.Location = new System.Drawing.Point(50, 26);
          this.flowLayoutPanel1.Name = "flowLayoutPanel1";
          this.flowLayoutPanel1.Size = new System.Drawing.Size(288, 23);
          this.flowLayoutPanel1.TabIndex = 11;
          this.flowLayoutPanel1.WrapContents = false;
          // 
          // lblPluginName
          // 
          this.lblPluginName.Anchor = System.Windows.Forms.AnchorStyles.None;
          this.lblPluginName.AutoSize = true;
          this.lblPluginName.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lblPluginName.Location = new System.Drawing.Point(0, 0);
          this.lblPluginName.Margin = new System.Windows.Forms.Padding(0);
          this.lblPluginName.Name = "lblPluginName";
          this.lblPluginName.Size = new System.Drawing.Size(115, 23);
          this.lblPluginName.TabIndex = 2;
          this.lblPluginName.Text = "SamsungSMS";
          // 
          // lblVersionName
          // 
          this.lblVersionName.AutoSize = true;
          this.lblVersionName.Font = new System.Drawing.Font("Calibri", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
          this.lblVersionName.ForeColor = System.Drawing.SystemColors.InactiveCaption;
          this.lblVersionName.Location = new System.Drawing.Point(115, 0);
          this.lblVersionName.Margin = new System.Windows.Forms.Padding(0);
          this.lblVersionName.Name = "lblVersionName";
          this.lblVersionName.Size = new System.Drawing.Size(173, 23);
          this.lblVersionName.TabIndex = 13;
          this.lblVersionName.Text = "5.0.1 (experimental)";
          // 
          // PluginStatusControl
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.Controls.Add(this.flowLayoutPanel1);
          this.Controls.Add(this.lblAuthorName);
          this.Controls.Add(this.panelVerified);
          this.Controls.Add(this.picPluginIcon);
          this.Controls.Add(this.lblPlugin);
          this.Margin = new System.Windows.Forms.Padding(0);
          this.Name = "PluginStatusControl";
          this.Size = new System.Drawing.Size(381, 114);
          this.Load += new System.EventHandler(this.PluginStatusControl_Load);
          this.panelVerified.ResumeLayout(false);
          this.panelVerified.PerformLayout();
          ((System.ComponentModel.ISupportInitialize)(this.picVerifiedIcon)).EndInit();
          ((System.ComponentModel.ISupportInitialize)(this.picPluginIcon)).EndInit();
          this.flowLayoutPanel1.ResumeLayout(false);
          this.flowLayoutPanel1.PerformLayout();
          this.ResumeLayout(false);
          this.PerformLayout();

      }

      private System.Windows.Forms.Label lblPlugin;
      private System.Windows.Forms.PictureBox picPluginIcon;
      private System.Windows.Forms.Panel panelVerified;
      private System.Windows.Forms.Label lblVerifiedStatus;
      private System.Windows.Forms.PictureBox picVerifiedIcon;
      private System.Windows.Forms.Label lblAuthorName;
      private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
      private System.Windows.Forms.Label lblPluginName;
      private System.Windows.Forms.Label lblVersionName;
  }
}
