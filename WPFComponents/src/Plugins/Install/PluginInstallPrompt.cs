/*
 * Modal confirmation shown before a plugin is installed: the caller sets Plugin, which is
 * forwarded to the embedded status control, then checks the result of ShowDialog. Continue, which
 * Enter also triggers through AcceptButton, closes with OK, while Cancel and Escape close with
 * Cancel. The title bar has no control box, so the two buttons are the visible ways out.
 */
using Components.AutoStrings;

namespace WPFComponents.Plugins.Install
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Zalvetor.Physical.Chains.Domain;
    using Common.Resources;

    /// <summary>
    /// Dialog to prompt the user that a plugin is going to be installed.
    /// </summary>
    public class PluginInstallPrompt : AutoStringsForm
    {
        private IContainer components;
        private Components.PluginStatus.PluginStatusControl pluginStatus;
        private Button continueButton;
        private Button cancelButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginInstallPrompt"/> class. 
        /// </summary>
        public PluginInstallPrompt()
        {
            this.InitializeComponent();
        }

        private void OnContinueClicked(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            // The designer already gives the cancel button DialogResult.Cancel, so this assignment
            // repeats it.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Gets or sets the plugin.
        /// </summary>
        public PluginDefinition Plugin
        {
            get
            {
                // No field backs this property; the value lives only in the status control, so
                // reading it returns what that control holds.
                return this.pluginStatus.Plugin;
            }

            set
            {
                this.pluginStatus.Plugin = value;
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

        private void InitializeComponent()
        {
            this.pluginStatus = new Components.PluginStatus.PluginStatusControl();
            this.continueButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // pluginStatus
            // 
            this.pluginStatus.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.pluginStatus.AutoSize = true;
            this.pluginStatus.BackColor = System.Drawing.Color.White;
            this.pluginStatus.BorderStyle = BorderStyle.FixedSingle;
            this.pluginStatus.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pluginStatus.Location = new System.Drawing.Point(-1, -1);
            this.pluginStatus.Margin = new System.Windows.Forms.Padding(0);
            this.pluginStatus.Name = "pluginStatus";
            this.pluginStatus.Plugin = null;
            this.pluginStatus.Size = new System.Drawing.Size(383, 123);
            this.pluginStatus.TabIndex = 1;
            // 
            // continueButton
            // 
            this.continueButton.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.continueButton.Location = new System.Drawing.Point(300, 132);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(75, 22);
            this.continueButton.TabIndex = 2;
            this.continueButton.Text = ResourceService.GetString("GlobalContinue");
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new EventHandler(this.OnContinueClicked);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(219, 132);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 22);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = ResourceService.GetString("GlobalCancel");
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.OnCancelClicked);
            // 
            // PluginInstallPrompt
            // 
            this.AcceptButton = this.continueButton;
            this.AutoSize = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(381, 163);
            this.ControlBox = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.pluginStatus);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "PluginInstallPrompt";
            this.Text = ResourceService.GetString("PresentationPluginsInstallPromptTitle");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
