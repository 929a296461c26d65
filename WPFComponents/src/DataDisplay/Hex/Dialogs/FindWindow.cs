/*
 * Implements a reusable Find dialog whose tabs each host a search page, with shared controls for
 * direction, result window, highlight colors and extra bytes shown before or after each hit. One
 * form is created lazily through Instance and kept between uses. Switching tabs copies the
 * selected page's colors and direction into the shared controls. Pressing Find validates the page
 * and the additional-data fields, then writes every shared control value onto the page's
 * SearchParameters and records the tab's SearchType. It then sets DialogResult to OK and hides the
 * form, so both values can still be read afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Common.Resources;
using WPFComponents.DataDisplay.Hex.Search;

namespace WPFComponents.DataDisplay.Hex.Dialogs
{
    /// <summary>
    /// Find window form implementation.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Int32.TryParse(System.String,System.Int32@)")]
    internal class FindWindow : Components.AutoStrings.AutoStringsForm
    {
        #region Fields

        /// <summary>
        /// Holds at most one ErrorProvider; ValidateAdditionalData and SetError dispose the
        /// previous one before continuing, so an earlier error marker does not stay next to a new
        /// one.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;

        #endregion Fields

        #region Methods

        // Private methods

        private void LoadPageBaseParameters(int pageIndex)
        {
            // Tabs that are not SearchTabPage instances are skipped; for search tabs the page's
            // stored colors and direction become the shared control values, then the page is told
            // it is shown.
            var tabPage = tabControl.TabPages[pageIndex] as SearchTabPage;

            if (tabPage == null)
            {
                return;
            }

            var page = tabPage.SearchPage;
            SearchParameters param = page.Parameters;
            pictureBoxTextColor.BackColor = param.TextColor;
            pictureBoxBgColor.BackColor = param.BackgroundColor;
            // Down maps to index 0 and any other direction to index 1, matching the item order
            // added in the constructor and read back in OnButtonFind_Click.
            comboBoxSearchDirection.SelectedIndex = param.SearchDirection == SearchDirection.Down ? 0 : 1;

            page.OnShown();
        }

        // Constructors (1)

        private FindWindow()
        {
            // The designer creates one placeholder tab page; it is cleared below and replaced by
            // five search tabs, whose order fixes the indices that LoadPageBaseParameters
            // receives.
            InitializeComponent();

            // We initialize the view
            this.tabControl.TabPages.Clear();
            this.tabControl.TabPages.Add(new SearchTabPage(new DataSearchPage(), SearchType.Data, ResourceService.GetString("GlobalFind")));
            this.tabControl.TabPages.Add(new SearchTabPage(new RegexSearchPage(), SearchType.Regex, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegex")));
            // This tab and the next two reuse StringsSearchPage and differ only in Configuration
            // and in the SearchType reported after Find.
            this.tabControl.TabPages.Add(new SearchTabPage(new StringsSearchPage { Configuration = StringsWindowConfiguration.SevenBitConfiguration }, SearchType.SevenBit, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchPDU")));
            this.tabControl.TabPages.Add(new SearchTabPage(new StringsSearchPage { Configuration = StringsWindowConfiguration.PatternConfiguration }, SearchType.Pattern, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchPattern")));
            this.tabControl.TabPages.Add(new SearchTabPage(new StringsSearchPage { Configuration = StringsWindowConfiguration.CodeConfiguration }, SearchType.Code, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchCode")));
            // Item order Down, Up must stay in step with the index mapping in
            // LoadPageBaseParameters and OnButtonFind_Click.
            this.comboBoxSearchDirection.Items.AddRange(new object[] {
            ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchDirectionDown"),
            ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchDirectionUp")});
            // The Find handler casts SelectedIndex straight to SearchOutputTarget, so this order
            // must match that enum's values: index 0, 1 and 2 give values 0, 1 and 2.
            this.comboBoxSearchTarget.Items.AddRange(new object[] {
            ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchResultsWindowNew"),
            ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchResultsWindowReplace"),
            ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchResultsWindowAdd")});

            comboBoxSearchDirection.SelectedIndex = 0;
            comboBoxSearchTarget.SelectedIndex = 0;

            // The designer leaves both boxes checked, so clearing them here raises
            // CheckStateChanged, and the toggle handlers disable the matching offset, length, type
            // and filter inputs.
            checkBoxAdditionalBefore.Checked = false;
            checkBoxAdditionalAfter.Checked = false;

            // The first item casts to AdditionalDataType value 0 when the type is read on Find.
            comboBoxAdditionalTypeBefore.SelectedIndex = 0;
            comboBoxAdditionalTypeAfter.SelectedIndex = 0;

            this.LoadPageBaseParameters(0);
        }

        // Event handlers

        private void OnTabControlSelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the shared color and direction controls in step with whichever page is now
            // selected.
            this.LoadPageBaseParameters(tabControl.SelectedIndex);
        }

        private void OnButtonFind_Click(object sender, EventArgs e)
        {
            // The dialog stays open and DialogResult is not changed when any of the guards below
            // fails: a non-search tab, a failed page check, failed additional-data checks, or null
            // parameters.
            var tabPage = tabControl.SelectedTab as SearchTabPage;
            if (tabPage == null)
            {
                return;
            }

            var page = tabPage.SearchPage;

            if (!page.ValidatePage())
            {
                return;
            }
            if (!ValidateAdditionalData())
            {
                return;
            }

            // The shared control values below are assigned onto the object returned by
            // page.Parameters, and that is the object callers later read through SearchParameters.
            SearchParameters searchParameters = page.Parameters;

            if (searchParameters == null)
            {
                return;
            }

            searchParameters.FindAll = checkBoxFindAll.Checked;
            searchParameters.ShowSources = checkBoxShowComments.Checked;
            searchParameters.SearchDirection = comboBoxSearchDirection.SelectedIndex == 0 ? SearchDirection.Down : SearchDirection.Up;
            searchParameters.TextColor = pictureBoxTextColor.BackColor;
            searchParameters.BackgroundColor = pictureBoxBgColor.BackColor;
            searchParameters.SearchOutputTarget = (SearchOutputTarget)comboBoxSearchTarget.SelectedIndex;

            searchParameters.AdditionalData.ShowAdditionalDataBefore = checkBoxAdditionalBefore.Checked;
            // The fields are parsed only when the box is checked; ValidateAdditionalData has
            // already accepted them. When it is unchecked, earlier count and length values on
            // AdditionalData are left as they were.
            if (checkBoxAdditionalBefore.Checked)
            {
                searchParameters.AdditionalData.ShowBeforeCount = IntParseEx(textBoxAdditionalOffsetBefore.Text);
                searchParameters.AdditionalData.ShowBeforeLength = IntParseEx(textBoxAdditionalLengthBefore.Text);
                // An unchecked filter stores an empty string rather than the text box contents.
                searchParameters.AdditionalData.ShowBeforeFilter = checkBoxAdditionalBeforeFilter.Checked ? textBoxAdditionalContainsBefore.Text : string.Empty;
                searchParameters.AdditionalData.BeforeType = (AdditionalDataType)comboBoxAdditionalTypeBefore.SelectedIndex;
            }


            searchParameters.AdditionalData.ShowAdditionalDataAfter = checkBoxAdditionalAfter.Checked;
            if (checkBoxAdditionalAfter.Checked)
            {
                searchParameters.AdditionalData.ShowAfterCount = IntParseEx(textBoxAdditionalOffsetAfter.Text);
                searchParameters.AdditionalData.ShowAfterLength = IntParseEx(textBoxAdditionalLengthAfter.Text);
                searchParameters.AdditionalData.ShowAfterFilter = checkBoxAdditionalAfterFilter.Checked ? textBoxAdditionalContainsAfter.Text : string.Empty;
                // Only the from-end radio is read; the from-start radio is its complement in the
                // same group.
                searchParameters.AdditionalData.ShowAfterAtResultEnd = radioButtonAdditionalDataEndFromEnd.Checked;
                searchParameters.AdditionalData.AfterType = (AdditionalDataType)comboBoxAdditionalTypeAfter.SelectedIndex;
            }

            // Lets the caller tell which of the five tabs produced the parameters.
            SearchType = tabPage.SearchType;

            DialogResult = DialogResult.OK;
            // Hiding rather than closing also keeps the single instance and its control states for
            // the next use of Instance.
            Hide();  // Very important!!! To avoid exceptions when the disposal of the object occurs before lingering event handlers terminate.
        }

        /// <summary>
        /// A "0x" prefix, in any case, selects hex, so "0x1F" gives 31; otherwise the text is
        /// parsed as decimal, so "16" gives 16. Bad input throws, so callers must validate first.
        /// </summary>
        private static int IntParseEx(string str)
        {
            if (str.ToLower().StartsWith("0x"))
            {
                return int.Parse(str.Remove(0, 2), NumberStyles.HexNumber);
            }

            return int.Parse(str);
        }

        /// <summary>
        /// Non-throwing form of IntParseEx with the same prefix rule: "0X10" gives 16 and true, and
        /// a bare "0x" gives false. Hex "FFFFFFFF" parses to -1, which the range checks in
        /// ValidateAdditionalData then reject.
        /// </summary>
        private static bool IntTryParseEx(string str, out int offset)
        {
            if (str.ToLower().StartsWith("0x"))
            {
                return int.TryParse(str.Remove(0, 2), NumberStyles.HexNumber, null, out offset);
            }

            return int.TryParse(str, out offset);
        }

        private bool ValidateAdditionalData()
        {
            // Disposing first removes the marker left by an earlier failed attempt, so a field the
            // user has corrected no longer shows an error. Checking stops at the first invalid
            // field.
            if (errorProvider != null)
            {
                errorProvider.Dispose();
            }

            if (checkBoxAdditionalBefore.Checked)
            {
                int offset;
                // The before offset must be 1 to 10000 and may be written in hex; zero is rejected
                // here, whereas the after offset allows it.
                if (!IntTryParseEx(textBoxAdditionalOffsetBefore.Text, out offset) || offset <= 0 || offset > 10000)
                {
                    SetError(textBoxAdditionalOffsetBefore, ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidOffset", 1, 10000));
                    return false;
                }

                int length;
                // The length is parsed as plain decimal, so "0x4" fails. It must also not exceed
                // the offset: an offset of 0x10 (16) accepts lengths 1 to 16, and the message
                // reports 16 as the upper bound.
                if (!int.TryParse(textBoxAdditionalLengthBefore.Text, out length) || length < 1 || length > offset)
                {
                    SetError(textBoxAdditionalLengthBefore, ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidLength", 1, offset));
                    return false;
                }
            }

            if (checkBoxAdditionalAfter.Checked)
            {
                int offset;
                // Unlike the before side, an offset of 0 is accepted here, giving a range of 0 to
                // 10000.
                if (!IntTryParseEx(textBoxAdditionalOffsetAfter.Text, out offset) || offset < 0 || offset > 10000)
                {
                    SetError(textBoxAdditionalOffsetAfter, ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidOffset", 0, 10000));
                    return false;
                }

                int length;
                // The after length has a fixed upper bound of 10000 that does not depend on the
                // offset.
                if (!int.TryParse(textBoxAdditionalLengthAfter.Text, out length) || length < 1 || length > 10000)
                {
                    SetError(textBoxAdditionalLengthAfter, ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidLength", 1, 10000));
                    return false;
                }
            }

            return true;
        }

        private void SetError(Control control, string message)
        {
            // Each call builds a fresh provider, so only the most recently reported control shows
            // an error.
            if (errorProvider != null)
            {
                errorProvider.Dispose();
            }

            errorProvider = new System.Windows.Forms.ErrorProvider();
            errorProvider.SetError(control, message);
        }

        private void OnButtonCancel_Click(object sender, EventArgs e)
        {
            // Cancel leaves SearchType and the page parameters as they were, apart from colors
            // already applied by the color pickers.
            DialogResult = DialogResult.Cancel;
            Hide();  // Very important!!! To avoid exceptions when the disposal of the object occurs before lingering event handlers terminate.
        }

        private void OnPictureBoxTextColor_Click(object sender, EventArgs e)
        {
            // The picker starts from the current swatch. On OK the color goes straight onto the
            // selected page's parameters, so it takes effect even if Find is never pressed.
            ColorDialog cd = new ColorDialog();
            cd.Color = pictureBoxTextColor.BackColor;
            if (cd.ShowDialog() == DialogResult.OK)
            {
                pictureBoxTextColor.BackColor = cd.Color;
                // SearchParameters is null when the selected tab is not a SearchTabPage; only the
                // swatch changes then.
                if (SearchParameters != null)
                {
                    SearchParameters.TextColor = cd.Color;
                }
            }
        }

        private void OnPictureBoxBgColor_Click(object sender, EventArgs e)
        {
            // Mirrors the text color picker, applying the chosen color to the background swatch
            // and to BackgroundColor.
            ColorDialog cd = new ColorDialog();
            cd.Color = pictureBoxBgColor.BackColor;
            if (cd.ShowDialog() == DialogResult.OK)
            {
                pictureBoxBgColor.BackColor = cd.Color;
                if (SearchParameters != null)
                {
                    SearchParameters.BackgroundColor = cd.Color;
                }
            }
        }

        private void OnAdditionDataBeforeToggle(object sender, EventArgs e)
        {
            // The contains text box is enabled only when both the outer checkbox and its filter
            // checkbox are checked.
            bool enabled = checkBoxAdditionalBefore.Checked;
            textBoxAdditionalOffsetBefore.Enabled = enabled;
            textBoxAdditionalLengthBefore.Enabled = enabled;
            comboBoxAdditionalTypeBefore.Enabled = enabled;
            checkBoxAdditionalBeforeFilter.Enabled = enabled;
            textBoxAdditionalContainsBefore.Enabled = enabled && checkBoxAdditionalBeforeFilter.Checked;
        }

        private void OnAdditionDataAfterToggle(object sender, EventArgs e)
        {
            // Same rule as the before side; this side also enables or disables the two
            // end-position radio buttons.
            bool enabled = checkBoxAdditionalAfter.Checked;
            textBoxAdditionalOffsetAfter.Enabled = enabled;
            textBoxAdditionalLengthAfter.Enabled = enabled;
            comboBoxAdditionalTypeAfter.Enabled = enabled;
            checkBoxAdditionalAfterFilter.Enabled = enabled;
            textBoxAdditionalContainsAfter.Enabled = enabled && checkBoxAdditionalAfterFilter.Checked;
            radioButtonAdditionalDataEndFromStart.Enabled = enabled;
            radioButtonAdditionalDataEndFromEnd.Enabled = enabled;
        }

        private void OnCheckBoxAdditionalBeforeFilterCheckedChanged(object sender, EventArgs e)
        {
            // Reads only the filter checkbox, because the toggle handler already disables that
            // checkbox whenever the outer one is unchecked.
            textBoxAdditionalContainsBefore.Enabled = checkBoxAdditionalBeforeFilter.Checked;
        }

        private void OnCheckBoxAdditionalAfterFilterCheckedChanged(object sender, EventArgs e)
        {
            textBoxAdditionalContainsAfter.Enabled = checkBoxAdditionalAfterFilter.Checked;
        }

        #endregion Methods

        // Properties (3)

        public static FindWindow Instance
        {
            get
            {
                // The constructor is private, so this is the only way to create the form; the
                // first access builds it and every later access returns that same form.
                return _instance ?? (_instance = new FindWindow());
            }
        }

        // Private static (1)

        private static FindWindow _instance;

        // Internal (2)

        internal SearchParameters SearchParameters
        {
            get
            {
                // Returns the parameters of the selected page, or null when the selected tab is
                // not a search tab.
                var tabPage = tabControl.SelectedTab as SearchTabPage;
                if (tabPage != null)
                {
                    var page = tabPage.SearchPage;
                    return page.Parameters;
                }
                return null;
            }
        }
        /// <summary>
        /// Assigned only when Find succeeds, so after Cancel it still holds the type from the last
        /// successful Find.
        /// </summary>
        internal SearchType SearchType { get; private set; }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.Button buttonFind;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.CheckBox checkBoxShowComments;
        private System.Windows.Forms.Label labelColorsBackground;
        private System.Windows.Forms.Label labelColorsText;
        private System.Windows.Forms.PictureBox pictureBoxBgColor;
        private System.Windows.Forms.PictureBox pictureBoxTextColor;
        private System.Windows.Forms.Label labelColors;
        private System.Windows.Forms.ComboBox comboBoxSearchTarget;
        private System.Windows.Forms.Label labelSearchTarget;
        private System.Windows.Forms.ComboBox comboBoxSearchDirection;
        private System.Windows.Forms.Label labelSearchDirection;
        private System.Windows.Forms.CheckBox checkBoxFindAll;
        /// <summary>
        /// This designer placeholder page is removed when the constructor clears the tab pages.
        /// </summary>
        private System.Windows.Forms.TabPage tabPageDummy;
        private System.Windows.Forms.GroupBox groupBoxAdditionalData;
        private System.Windows.Forms.CheckBox checkBoxAdditionalAfter;
        private System.Windows.Forms.TextBox textBoxAdditionalLengthBefore;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxAdditionalOffsetBefore;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxAdditionalBefore;
        private System.Windows.Forms.ComboBox comboBoxAdditionalTypeAfter;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxAdditionalLengthAfter;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxAdditionalOffsetAfter;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox comboBoxAdditionalTypeBefore;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton radioButtonAdditionalDataEndFromEnd;
        private System.Windows.Forms.RadioButton radioButtonAdditionalDataEndFromStart;
        private System.Windows.Forms.TextBox textBoxAdditionalContainsAfter;
        private System.Windows.Forms.TextBox textBoxAdditionalContainsBefore;
        private System.Windows.Forms.CheckBox checkBoxAdditionalAfterFilter;
        private System.Windows.Forms.CheckBox checkBoxAdditionalBeforeFilter;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageDummy = new System.Windows.Forms.TabPage();
            this.buttonFind = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxShowComments = new System.Windows.Forms.CheckBox();
            this.labelColorsBackground = new System.Windows.Forms.Label();
            this.labelColorsText = new System.Windows.Forms.Label();
            this.pictureBoxBgColor = new System.Windows.Forms.PictureBox();
            this.pictureBoxTextColor = new System.Windows.Forms.PictureBox();
            this.labelColors = new System.Windows.Forms.Label();
            this.comboBoxSearchTarget = new System.Windows.Forms.ComboBox();
            this.labelSearchTarget = new System.Windows.Forms.Label();
            this.comboBoxSearchDirection = new System.Windows.Forms.ComboBox();
            this.labelSearchDirection = new System.Windows.Forms.Label();
            this.checkBoxFindAll = new System.Windows.Forms.CheckBox();
            this.groupBoxAdditionalData = new System.Windows.Forms.GroupBox();
            this.textBoxAdditionalContainsAfter = new System.Windows.Forms.TextBox();
            this.textBoxAdditionalContainsBefore = new System.Windows.Forms.TextBox();
            this.checkBoxAdditionalAfterFilter = new System.Windows.Forms.CheckBox();
            this.checkBoxAdditionalBeforeFilter = new System.Windows.Forms.CheckBox();
            this.radioButtonAdditionalDataEndFromEnd = new System.Windows.Forms.RadioButton();
            this.radioButtonAdditionalDataEndFromStart = new System.Windows.Forms.RadioButton();
            this.comboBoxAdditionalTypeAfter = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxAdditionalLengthAfter = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxAdditionalOffsetAfter = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.comboBoxAdditionalTypeBefore = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxAdditionalAfter = new System.Windows.Forms.CheckBox();
            this.textBoxAdditionalLengthBefore = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxAdditionalOffsetBefore = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxAdditionalBefore = new System.Windows.Forms.CheckBox();
            this.tabControl.SuspendLayout();
            this.groupBoxOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBgColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTextColor)).BeginInit();
            this.groupBoxAdditionalData.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageDummy);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Left;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(400, 478);
            this.tabControl.TabIndex = 8;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.OnTabControlSelectedIndexChanged);
            // 
            // tabPageDummy
            // 
            this.tabPageDummy.Location = new System.Drawing.Point(4, 22);
            this.tabPageDummy.Name = "tabPageDummy";
            this.tabPageDummy.Size = new System.Drawing.Size(392, 452);
            this.tabPageDummy.TabIndex = 0;
            this.tabPageDummy.Text = "Dummy";
            this.tabPageDummy.UseVisualStyleBackColor = true;
            // 
            // buttonFind
            // 
            this.buttonFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonFind.Location = new System.Drawing.Point(452, 443);
            this.buttonFind.Name = "buttonFind";
            this.buttonFind.Size = new System.Drawing.Size(86, 23);
            this.buttonFind.TabIndex = 10;
            this.buttonFind.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchTitle");
            this.buttonFind.UseVisualStyleBackColor = true;
            this.buttonFind.Click += new System.EventHandler(this.OnButtonFind_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(545, 443);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(86, 23);
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = ResourceService.GetString("GlobalCancel");
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.OnButtonCancel_Click);
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.checkBoxShowComments);
            this.groupBoxOptions.Controls.Add(this.labelColorsBackground);
            this.groupBoxOptions.Controls.Add(this.labelColorsText);
            this.groupBoxOptions.Controls.Add(this.pictureBoxBgColor);
            this.groupBoxOptions.Controls.Add(this.pictureBoxTextColor);
            this.groupBoxOptions.Controls.Add(this.labelColors);
            this.groupBoxOptions.Controls.Add(this.comboBoxSearchTarget);
            this.groupBoxOptions.Controls.Add(this.labelSearchTarget);
            this.groupBoxOptions.Controls.Add(this.comboBoxSearchDirection);
            this.groupBoxOptions.Controls.Add(this.labelSearchDirection);
            this.groupBoxOptions.Controls.Add(this.checkBoxFindAll);
            this.groupBoxOptions.Location = new System.Drawing.Point(416, 16);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.Size = new System.Drawing.Size(328, 172);
            this.groupBoxOptions.TabIndex = 9;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchOptions");
            // 
            // checkBoxShowComments
            // 
            this.checkBoxShowComments.AutoSize = true;
            this.checkBoxShowComments.Checked = true;
            this.checkBoxShowComments.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxShowComments.Location = new System.Drawing.Point(12, 148);
            this.checkBoxShowComments.Name = "checkBoxShowComments";
            this.checkBoxShowComments.Size = new System.Drawing.Size(176, 17);
            this.checkBoxShowComments.TabIndex = 19;
            this.checkBoxShowComments.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchShowResultsComments");
            this.checkBoxShowComments.UseVisualStyleBackColor = true;
            // 
            // labelColorsBackground
            // 
            this.labelColorsBackground.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelColorsBackground.AutoSize = true;
            this.labelColorsBackground.Location = new System.Drawing.Point(152, 110);
            this.labelColorsBackground.Name = "labelColorsBackground";
            this.labelColorsBackground.Size = new System.Drawing.Size(68, 13);
            this.labelColorsBackground.TabIndex = 18;
            this.labelColorsBackground.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchColorsBackground") + ":";
            // 
            // labelColorsText
            // 
            this.labelColorsText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelColorsText.AutoSize = true;
            this.labelColorsText.Location = new System.Drawing.Point(152, 82);
            this.labelColorsText.Name = "labelColorsText";
            this.labelColorsText.Size = new System.Drawing.Size(31, 13);
            this.labelColorsText.TabIndex = 18;
            this.labelColorsText.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchColorsText") + ":";
            // 
            // pictureBoxBgColor
            // 
            this.pictureBoxBgColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxBgColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxBgColor.Location = new System.Drawing.Point(294, 110);
            this.pictureBoxBgColor.Name = "pictureBoxBgColor";
            this.pictureBoxBgColor.Size = new System.Drawing.Size(22, 22);
            this.pictureBoxBgColor.TabIndex = 17;
            this.pictureBoxBgColor.TabStop = false;
            this.pictureBoxBgColor.Click += new System.EventHandler(this.OnPictureBoxBgColor_Click);
            // 
            // pictureBoxTextColor
            // 
            this.pictureBoxTextColor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxTextColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxTextColor.Location = new System.Drawing.Point(294, 82);
            this.pictureBoxTextColor.Name = "pictureBoxTextColor";
            this.pictureBoxTextColor.Size = new System.Drawing.Size(22, 22);
            this.pictureBoxTextColor.TabIndex = 16;
            this.pictureBoxTextColor.TabStop = false;
            this.pictureBoxTextColor.Click += new System.EventHandler(this.OnPictureBoxTextColor_Click);
            // 
            // labelColors
            // 
            this.labelColors.AutoSize = true;
            this.labelColors.Location = new System.Drawing.Point(9, 81);
            this.labelColors.Name = "labelColors";
            this.labelColors.Size = new System.Drawing.Size(39, 13);
            this.labelColors.TabIndex = 9;
            this.labelColors.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchColors") + ":";
            // 
            // comboBoxSearchTarget
            // 
            this.comboBoxSearchTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSearchTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSearchTarget.FormattingEnabled = true;
            this.comboBoxSearchTarget.Location = new System.Drawing.Point(195, 45);
            this.comboBoxSearchTarget.Name = "comboBoxSearchTarget";
            this.comboBoxSearchTarget.Size = new System.Drawing.Size(121, 21);
            this.comboBoxSearchTarget.TabIndex = 8;
            // 
            // labelSearchTarget
            // 
            this.labelSearchTarget.AutoSize = true;
            this.labelSearchTarget.Location = new System.Drawing.Point(9, 48);
            this.labelSearchTarget.Name = "labelSearchTarget";
            this.labelSearchTarget.Size = new System.Drawing.Size(116, 13);
            this.labelSearchTarget.TabIndex = 7;
            this.labelSearchTarget.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchResultsWindow") + ":";
            // 
            // comboBoxSearchDirection
            // 
            this.comboBoxSearchDirection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSearchDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSearchDirection.FormattingEnabled = true;
            this.comboBoxSearchDirection.Location = new System.Drawing.Point(195, 18);
            this.comboBoxSearchDirection.Name = "comboBoxSearchDirection";
            this.comboBoxSearchDirection.Size = new System.Drawing.Size(121, 21);
            this.comboBoxSearchDirection.TabIndex = 6;
            // 
            // labelSearchDirection
            // 
            this.labelSearchDirection.AutoSize = true;
            this.labelSearchDirection.Location = new System.Drawing.Point(9, 21);
            this.labelSearchDirection.Name = "labelSearchDirection";
            this.labelSearchDirection.Size = new System.Drawing.Size(87, 13);
            this.labelSearchDirection.TabIndex = 0;
            this.labelSearchDirection.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchDirection") + ":";
            // 
            // checkBoxFindAll
            // 
            this.checkBoxFindAll.AutoSize = true;
            this.checkBoxFindAll.Checked = true;
            this.checkBoxFindAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxFindAll.Location = new System.Drawing.Point(12, 125);
            this.checkBoxFindAll.Name = "checkBoxFindAll";
            this.checkBoxFindAll.Size = new System.Drawing.Size(110, 17);
            this.checkBoxFindAll.TabIndex = 0;
            this.checkBoxFindAll.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchFindAllInstances") + ":";
            this.checkBoxFindAll.UseVisualStyleBackColor = true;
            // 
            // groupBoxAdditionalData
            // 
            this.groupBoxAdditionalData.Controls.Add(this.textBoxAdditionalContainsAfter);
            this.groupBoxAdditionalData.Controls.Add(this.textBoxAdditionalContainsBefore);
            this.groupBoxAdditionalData.Controls.Add(this.checkBoxAdditionalAfterFilter);
            this.groupBoxAdditionalData.Controls.Add(this.checkBoxAdditionalBeforeFilter);
            this.groupBoxAdditionalData.Controls.Add(this.radioButtonAdditionalDataEndFromEnd);
            this.groupBoxAdditionalData.Controls.Add(this.radioButtonAdditionalDataEndFromStart);
            this.groupBoxAdditionalData.Controls.Add(this.comboBoxAdditionalTypeAfter);
            this.groupBoxAdditionalData.Controls.Add(this.label3);
            this.groupBoxAdditionalData.Controls.Add(this.textBoxAdditionalLengthAfter);
            this.groupBoxAdditionalData.Controls.Add(this.label4);
            this.groupBoxAdditionalData.Controls.Add(this.textBoxAdditionalOffsetAfter);
            this.groupBoxAdditionalData.Controls.Add(this.label6);
            this.groupBoxAdditionalData.Controls.Add(this.comboBoxAdditionalTypeBefore);
            this.groupBoxAdditionalData.Controls.Add(this.label5);
            this.groupBoxAdditionalData.Controls.Add(this.checkBoxAdditionalAfter);
            this.groupBoxAdditionalData.Controls.Add(this.textBoxAdditionalLengthBefore);
            this.groupBoxAdditionalData.Controls.Add(this.label2);
            this.groupBoxAdditionalData.Controls.Add(this.textBoxAdditionalOffsetBefore);
            this.groupBoxAdditionalData.Controls.Add(this.label1);
            this.groupBoxAdditionalData.Controls.Add(this.checkBoxAdditionalBefore);
            this.groupBoxAdditionalData.Location = new System.Drawing.Point(416, 223);
            this.groupBoxAdditionalData.Name = "groupBoxAdditionalData";
            this.groupBoxAdditionalData.Size = new System.Drawing.Size(328, 204);
            this.groupBoxAdditionalData.TabIndex = 12;
            this.groupBoxAdditionalData.TabStop = false;
            this.groupBoxAdditionalData.Text = ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalData") + ":";
            // 
            // textBoxAdditionalContainsAfter
            // 
            this.textBoxAdditionalContainsAfter.Enabled = false;
            this.textBoxAdditionalContainsAfter.Location = new System.Drawing.Point(266, 173);
            this.textBoxAdditionalContainsAfter.Name = "textBoxAdditionalContainsAfter";
            this.textBoxAdditionalContainsAfter.Size = new System.Drawing.Size(50, 20);
            this.textBoxAdditionalContainsAfter.TabIndex = 23;
            // 
            // textBoxAdditionalContainsBefore
            // 
            this.textBoxAdditionalContainsBefore.Enabled = false;
            this.textBoxAdditionalContainsBefore.Location = new System.Drawing.Point(266, 75);
            this.textBoxAdditionalContainsBefore.Name = "textBoxAdditionalContainsBefore";
            this.textBoxAdditionalContainsBefore.Size = new System.Drawing.Size(50, 20);
            this.textBoxAdditionalContainsBefore.TabIndex = 22;
            // 
            // checkBoxAdditionalAfterFilter
            // 
            this.checkBoxAdditionalAfterFilter.Location = new System.Drawing.Point(155, 175);
            this.checkBoxAdditionalAfterFilter.Name = "checkBoxAdditionalAfterFilter";
            this.checkBoxAdditionalAfterFilter.Size = new System.Drawing.Size(114, 17);
            this.checkBoxAdditionalAfterFilter.TabIndex = 21;
            this.checkBoxAdditionalAfterFilter.Text = ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataContains");
            this.checkBoxAdditionalAfterFilter.UseVisualStyleBackColor = true;
            this.checkBoxAdditionalAfterFilter.CheckedChanged += new System.EventHandler(this.OnCheckBoxAdditionalAfterFilterCheckedChanged);
            // 
            // checkBoxAdditionalBeforeFilter
            // 
            this.checkBoxAdditionalBeforeFilter.Location = new System.Drawing.Point(155, 79);
            this.checkBoxAdditionalBeforeFilter.Name = "checkBoxAdditionalBeforeFilter";
            this.checkBoxAdditionalBeforeFilter.Size = new System.Drawing.Size(105, 17);
            this.checkBoxAdditionalBeforeFilter.TabIndex = 20;
            this.checkBoxAdditionalBeforeFilter.Text = ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataContains");
            this.checkBoxAdditionalBeforeFilter.UseVisualStyleBackColor = true;
            this.checkBoxAdditionalBeforeFilter.CheckedChanged += new System.EventHandler(this.OnCheckBoxAdditionalBeforeFilterCheckedChanged);
            // 
            // radioButtonAdditionalDataEndFromEnd
            // 
            this.radioButtonAdditionalDataEndFromEnd.Checked = true;
            this.radioButtonAdditionalDataEndFromEnd.Location = new System.Drawing.Point(129, 151);
            this.radioButtonAdditionalDataEndFromEnd.Name = "radioButtonAdditionalDataEndFromEnd";
            this.radioButtonAdditionalDataEndFromEnd.Size = new System.Drawing.Size(187, 17);
            this.radioButtonAdditionalDataEndFromEnd.TabIndex = 19;
            this.radioButtonAdditionalDataEndFromEnd.TabStop = true;
            this.radioButtonAdditionalDataEndFromEnd.Text = ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowEndFromResultEnd");
            this.radioButtonAdditionalDataEndFromEnd.UseVisualStyleBackColor = true;
            // 
            // radioButtonAdditionalDataEndFromStart
            // 
            this.radioButtonAdditionalDataEndFromStart.Location = new System.Drawing.Point(12, 150);
            this.radioButtonAdditionalDataEndFromStart.Name = "radioButtonAdditionalDataEndFromStart";
            this.radioButtonAdditionalDataEndFromStart.Size = new System.Drawing.Size(113, 18);
            this.radioButtonAdditionalDataEndFromStart.TabIndex = 18;
            this.radioButtonAdditionalDataEndFromStart.TabStop = true;
            this.radioButtonAdditionalDataEndFromStart.Text = ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowEndFromResultStart");
            this.radioButtonAdditionalDataEndFromStart.UseVisualStyleBackColor = true;
            // 
            // comboBoxAdditionalTypeAfter
            // 
            this.comboBoxAdditionalTypeAfter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAdditionalTypeAfter.FormattingEnabled = true;
            this.comboBoxAdditionalTypeAfter.Items.AddRange(new object[] {
            "Hex",
            "ASCII",
            "UTF-8",
            "Unicode",
            "7Bit"});
            this.comboBoxAdditionalTypeAfter.Location = new System.Drawing.Point(94, 173);
            this.comboBoxAdditionalTypeAfter.Name = "comboBoxAdditionalTypeAfter";
            this.comboBoxAdditionalTypeAfter.Size = new System.Drawing.Size(49, 21);
            this.comboBoxAdditionalTypeAfter.TabIndex = 17;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(9, 176);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(87, 13);
            this.label3.TabIndex = 16;
            this.label3.Text = ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowAs");
            // 
            // textBoxAdditionalLengthAfter
            // 
            this.textBoxAdditionalLengthAfter.Location = new System.Drawing.Point(266, 125);
            this.textBoxAdditionalLengthAfter.Name = "textBoxAdditionalLengthAfter";
            this.textBoxAdditionalLengthAfter.Size = new System.Drawing.Size(50, 20);
            this.textBoxAdditionalLengthAfter.TabIndex = 15;
            this.textBoxAdditionalLengthAfter.Text = "4";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(152, 128);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(117, 28);
            this.label4.TabIndex = 14;
            this.label4.Text = ResourceService.GetString("GlobalLength");
            // 
            // textBoxAdditionalOffsetAfter
            // 
            this.textBoxAdditionalOffsetAfter.Location = new System.Drawing.Point(94, 125);
            this.textBoxAdditionalOffsetAfter.Name = "textBoxAdditionalOffsetAfter";
            this.textBoxAdditionalOffsetAfter.Size = new System.Drawing.Size(49, 20);
            this.textBoxAdditionalOffsetAfter.TabIndex = 13;
            this.textBoxAdditionalOffsetAfter.Text = "0";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(9, 128);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(87, 28);
            this.label6.TabIndex = 12;
            this.label6.Text = ResourceService.GetString("GlobalOffset");
            // 
            // comboBoxAdditionalTypeBefore
            // 
            this.comboBoxAdditionalTypeBefore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAdditionalTypeBefore.FormattingEnabled = true;
            this.comboBoxAdditionalTypeBefore.Items.AddRange(new object[] {
            "Hex",
            "ASCII",
            "UTF-8",
            "Unicode",
            "7Bit"});
            this.comboBoxAdditionalTypeBefore.Location = new System.Drawing.Point(94, 75);
            this.comboBoxAdditionalTypeBefore.Name = "comboBoxAdditionalTypeBefore";
            this.comboBoxAdditionalTypeBefore.Size = new System.Drawing.Size(49, 21);
            this.comboBoxAdditionalTypeBefore.TabIndex = 11;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(9, 78);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(87, 21);
            this.label5.TabIndex = 10;
            this.label5.Text = ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowAs");
            // 
            // checkBoxAdditionalAfter
            // 
            this.checkBoxAdditionalAfter.AutoSize = true;
            this.checkBoxAdditionalAfter.Checked = true;
            this.checkBoxAdditionalAfter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAdditionalAfter.Location = new System.Drawing.Point(12, 102);
            this.checkBoxAdditionalAfter.Name = "checkBoxAdditionalAfter";
            this.checkBoxAdditionalAfter.Size = new System.Drawing.Size(77, 17);
            this.checkBoxAdditionalAfter.TabIndex = 5;
            this.checkBoxAdditionalAfter.Text = ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowAfter");
            this.checkBoxAdditionalAfter.UseVisualStyleBackColor = true;
            this.checkBoxAdditionalAfter.CheckStateChanged += new System.EventHandler(this.OnAdditionDataAfterToggle);
            // 
            // textBoxAdditionalLengthBefore
            // 
            this.textBoxAdditionalLengthBefore.Location = new System.Drawing.Point(266, 43);
            this.textBoxAdditionalLengthBefore.Name = "textBoxAdditionalLengthBefore";
            this.textBoxAdditionalLengthBefore.Size = new System.Drawing.Size(50, 20);
            this.textBoxAdditionalLengthBefore.TabIndex = 4;
            this.textBoxAdditionalLengthBefore.Text = "4";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(152, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(108, 30);
            this.label2.TabIndex = 3;
            this.label2.Text = ResourceService.GetString("GlobalLength");
            // 
            // textBoxAdditionalOffsetBefore
            // 
            this.textBoxAdditionalOffsetBefore.Location = new System.Drawing.Point(94, 43);
            this.textBoxAdditionalOffsetBefore.Name = "textBoxAdditionalOffsetBefore";
            this.textBoxAdditionalOffsetBefore.Size = new System.Drawing.Size(49, 20);
            this.textBoxAdditionalOffsetBefore.TabIndex = 2;
            this.textBoxAdditionalOffsetBefore.Text = "4";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(9, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 32);
            this.label1.TabIndex = 1;
            this.label1.Text = ResourceService.GetString("GlobalOffset");
            // 
            // checkBoxAdditionalBefore
            // 
            this.checkBoxAdditionalBefore.Checked = true;
            this.checkBoxAdditionalBefore.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAdditionalBefore.Location = new System.Drawing.Point(12, 20);
            this.checkBoxAdditionalBefore.Name = "checkBoxAdditionalBefore";
            this.checkBoxAdditionalBefore.Size = new System.Drawing.Size(187, 17);
            this.checkBoxAdditionalBefore.TabIndex = 0;
            this.checkBoxAdditionalBefore.Text = ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataShowBefore");
            this.checkBoxAdditionalBefore.UseVisualStyleBackColor = true;
            this.checkBoxAdditionalBefore.CheckStateChanged += new System.EventHandler(this.OnAdditionDataBeforeToggle);
            // 
            // FindWindow
            // 
            this.AcceptButton = this.buttonFind;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(750, 478);
            this.Controls.Add(this.groupBoxAdditionalData);
            this.Controls.Add(this.buttonFind);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxOptions);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = ResourceService.GetString("GlobalFind");
            this.tabControl.ResumeLayout(false);
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBgColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTextColor)).EndInit();
            this.groupBoxAdditionalData.ResumeLayout(false);
            this.groupBoxAdditionalData.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
