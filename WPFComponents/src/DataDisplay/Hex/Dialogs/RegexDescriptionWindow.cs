namespace WPFComponents.DataDisplay.Hex.Dialogs {
    using System;
    using System.Text;
    using System.Windows.Forms;
    using Common.Resources;

    using Components.AutoStrings;

    /// <summary>
    /// Dialog to get the regex description.
    /// </summary>
    public partial class RegexDescriptionWindow : AutoStringsForm {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegexDescriptionWindow"/> class.
        /// </summary>
        public RegexDescriptionWindow() : this(String.Empty) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegexDescriptionWindow"/> class.
        /// </summary>
        /// <param name="description">The default description.</param>
        public RegexDescriptionWindow(string description) {
            InitializeComponent();
            // The given text is the editable default. The parameterless constructor passes an
            // empty string.
            this.textBoxDescription.Text = description;
        }

        /// <summary>
        /// Gets the regex description.
        /// </summary>
        /// <value>The regex description.</value>
        public string RegexDescription {
            get {
                return this.textBoxDescription.Text;
            }
        }

        /// <summary>
        /// Only an empty description is rejected, and whitespace alone passes. The error marker
        /// appears and the dialog stays open.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e) {
            if (this.textBoxDescription.Text.Length == 0) {
                this.errorProvider.SetError(this.textBoxDescription, ResourceService.GetString("PresentationDataDisplayHexDialogsRegexDescriptionWindowErrorDescription"));
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e) {
            // The Cancel button's designer DialogResult already sets the form's result before this
            // close.
            this.Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
