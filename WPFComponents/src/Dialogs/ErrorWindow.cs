/*
 * Shows an error title and text in a fixed-size tool window with continue, close and copy buttons.
 * Continue sets the result to Ignore and closes only this dialog, Close exits the whole
 * application, and copy puts ErrorText on the clipboard. Passing mustTerminate hides the continue
 * button so the user cannot resume from it.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Common.Resources;

namespace WPFComponents.Dialogs
{
    internal class ErrorWindow : Components.AutoStrings.AutoStringsForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox textBoxError;
        private System.Windows.Forms.Button buttonContinue;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonCopytoCliboard;
        private System.Windows.Forms.Label labelTitle;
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
            textBoxError = new TextBox();
            buttonContinue = new Button();
            buttonClose = new Button();
            buttonCopytoCliboard = new Button();
            labelTitle = new Label();
            SuspendLayout();
            // 
            // textBoxError
            // 
            textBoxError.BackColor = System.Drawing.SystemColors.Control;
            textBoxError.BorderStyle = BorderStyle.FixedSingle;
            textBoxError.Location = new System.Drawing.Point(4, 33);
            textBoxError.Multiline = true;
            textBoxError.Name = "textBoxError";
            textBoxError.Size = new System.Drawing.Size(477, 353);
            textBoxError.TabIndex = 0;
            // 
            // buttonContinue
            // 
            buttonContinue.Location = new System.Drawing.Point(275, 393);
            buttonContinue.Name = "buttonContinue";
            buttonContinue.Size = new System.Drawing.Size(100, 23);
            buttonContinue.TabIndex = 1;
            buttonContinue.Text = ResourceService.GetString("GlobalContinue");
            buttonContinue.UseVisualStyleBackColor = true;
            buttonContinue.Click += new System.EventHandler(OnContinueClick);
            // 
            // buttonClose
            // 
            buttonClose.Location = new System.Drawing.Point(381, 393);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new System.Drawing.Size(100, 23);
            buttonClose.TabIndex = 2;
            buttonClose.Text = ResourceService.GetString("GlobalClose");
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += new System.EventHandler(OnCloseClick);
            // 
            // buttonCopytoCliboard
            // 
            buttonCopytoCliboard.Location = new System.Drawing.Point(4, 393);
            buttonCopytoCliboard.Name = "buttonCopytoCliboard";
            buttonCopytoCliboard.Size = new System.Drawing.Size(112, 23);
            buttonCopytoCliboard.TabIndex = 3;
            buttonCopytoCliboard.Text = ResourceService.GetString("GlobalCopyToClipboard");
            buttonCopytoCliboard.UseVisualStyleBackColor = true;
            buttonCopytoCliboard.Click += new System.EventHandler(OnCopytoCliboardClick);
            // 
            // labelTitle
            // 
            labelTitle.AutoSize = true;
            labelTitle.Location = new System.Drawing.Point(1, 9);
            labelTitle.Name = "labelTitle";
            labelTitle.Size = new System.Drawing.Size(23, 13);
            labelTitle.TabIndex = 4;
            labelTitle.Text = ResourceService.GetString("GlobalTitle");
            // 
            // ErrorWindow
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(486, 421);
            Controls.Add(labelTitle);
            Controls.Add(buttonCopytoCliboard);
            Controls.Add(buttonClose);
            Controls.Add(buttonContinue);
            Controls.Add(textBoxError);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            Name = "ErrorWindow";
            ShowIcon = false;
            Text = ResourceService.GetString("GlobalError");
            ResumeLayout(false);
            PerformLayout();

        }


        public ErrorWindow(string title, string text, bool mustTerminate)
        {
            InitializeComponent();

            if (mustTerminate) buttonContinue.Visible = false;

            labelTitle.Text = title;
            textBoxError.Text = text;
            // The copy button reads this property, not the text box, so edits typed into the
            // editable box are not copied.
            ErrorText = text;
        }


        #region ErrorText property

        public string ErrorText { get; set; }

        #endregion



        /// <summary>
        /// Uses the localized default error title.
        /// </summary>
        public ErrorWindow(string text, bool mustTerminate) : this(ResourceService.GetString("GlobalErrorOccured"), text, mustTerminate)
        {

        }

        private void OnCloseClick(object sender, System.EventArgs e)
        {
            // Application.Exit ends the application's message loops, not just this dialog.
            Application.Exit();
        }

        private void OnContinueClick(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Ignore;
            Close();
        }

        private void OnCopytoCliboardClick(object sender, System.EventArgs e)
        {
            // Clipboard errors are swallowed so a failed copy leaves the dialog open and usable.
            try
            {
                Clipboard.SetText(ErrorText);
            }
            catch (Exception)
            {
            }
            
        }
    }
}
