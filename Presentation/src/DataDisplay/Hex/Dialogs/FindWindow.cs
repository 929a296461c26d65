/*
 * Find dialog for the hex data view with five search kinds, each on its own tab that wraps a
 * search page, plus shared options and settings for showing extra data before and after each hit.
 * Switching tabs loads that page's colors and direction into the shared controls, and the color
 * pickers write straight into the selected page's parameters. On Find, the page's own validation
 * and the additional-data range checks must both pass. Only then are the shared settings copied
 * into that page's parameters, SearchType is recorded, and the dialog hides with an OK result.
 * Callers get the single instance from Instance and afterwards read SearchParameters and
 * SearchType.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zalvetor.Mobility.Data;
using Components.AutoStrings;
using Components.Controls;
using Presentation.DataDisplay.Hex.DataDisplayItems;
using Common.Resources;
using Presentation.DataDisplay.Hex.Search;

namespace Presentation.DataDisplay.Hex.Dialogs
{
    /// <summary>
    /// One shared instance, built by a private constructor and handed out by Instance; Find and
    /// Cancel hide it instead of closing it, so control values stay as the user left them for the
    /// next use.
    /// </summary>
    internal class FindWindow : AutoStringsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl;
        /// <summary>
        /// Placeholder page for the designer only; the constructor clears it before adding the real
        /// search tabs.
        /// </summary>
        private System.Windows.Forms.TabPage tabPageDummy;
        private System.Windows.Forms.Button buttonFind;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.CheckBox checkBoxShowComments;
        private System.Windows.Forms.Label labelColorsBackground;
        private System.Windows.Forms.Label labelColorsText;
        private System.Windows.Forms.PictureBox pictureBoxBgColor;
        private System.Windows.Forms.PictureBox pictureBoxTextColor;
        private System.Windows.Forms.Label labelColors;
        /// <summary>
        /// The item order here is cast directly to SearchOutputTarget on Find, so index 0, 1 and 2
        /// must line up with that enum's values.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxSearchTarget;
        private System.Windows.Forms.Label labelSearchTarget;
        private System.Windows.Forms.ComboBox comboBoxSearchDirection;
        private System.Windows.Forms.Label labelSearchDirection;
        private System.Windows.Forms.CheckBox checkBoxFindAll;
        private System.Windows.Forms.GroupBox groupBoxAdditionalData;
        private System.Windows.Forms.CheckBox checkBoxAdditionalAfter;
        private System.Windows.Forms.TextBox textBoxAdditionalLengthBefore;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxAdditionalOffsetBefore;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxAdditionalBefore;
        /// <summary>
        /// The selected index is cast straight to AdditionalDataType, so the item order (Hex first)
        /// must match that enum, as with the before combo.
        /// </summary>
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
        /// Lazily created by Instance and never reset here, so every caller gets the same form.
        /// </summary>
        private static FindWindow _instance;
        /// <summary>
        /// Recreated by SetError for each new message and disposed at the start of each validation,
        /// so at most one error marker is shown at a time.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base form release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Builds the fixed layout: tabs on the left, options and additional-data groups on the
        /// right. Both additional-data sections start checked and both Contains boxes start
        /// disabled; the constructor then turns both sections off.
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
            this.labelColorsBackground.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchColorsBackground")
                                                                                + ":";
            // 
            // labelColorsText
            // 
            this.labelColorsText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelColorsText.AutoSize = true;
            this.labelColorsText.Location = new System.Drawing.Point(152, 82);
            this.labelColorsText.Name = "labelColorsText";
            this.labelColorsText.Size = new System.Drawing.Size(31, 13);
            this.labelColorsText.TabIndex = 18;
            this.labelColorsText.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchColorsText")
                                                                         + ":";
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
            this.labelColors.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchColors")
                                                                  + ":";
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
            this.labelSearchTarget.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchResultsWindow")
                                                                           + ":";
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
            this.labelSearchDirection.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchDirection")
                                                                             + ":";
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
            this.checkBoxFindAll.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchFindAllInstances")
                                                                                + ":";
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

        /// <summary>
        /// Replaces the dummy tab with the five search pages, fills the two option combos and sets
        /// their first items. Unchecking both additional-data boxes flips them from the checked
        /// designer state, so CheckStateChanged fires and the toggle handlers disable each
        /// section's inputs. The first page's colors and direction are then loaded explicitly.
        /// </summary>
        private FindWindow()
        {
            InitializeComponent();
            // Must come before the adds, or the dummy page would take index 0 and
            // LoadPageBaseParameters(0) would find no SearchTabPage there.
            tabControl.TabPages.Clear();
            tabControl.TabPages.Add(new SearchTabPage(new DataSearchPage(), SearchType.Data, ResourceService.GetString("GlobalFind")));
            tabControl.TabPages.Add(new SearchTabPage(new RegexSearchPage(), SearchType.Regex, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegex")));
            // Three tabs share the strings page class and differ only in the configuration object
            // and the SearchType they carry.
            tabControl.TabPages.Add(new SearchTabPage(new StringsSearchPage { Configuration = StringsWindowConfiguration.SevenBitConfiguration }, SearchType.SevenBit, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchPDU")));
            tabControl.TabPages.Add(new SearchTabPage(new StringsSearchPage { Configuration = StringsWindowConfiguration.PatternConfiguration }, SearchType.Pattern, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchPattern")));
            tabControl.TabPages.Add(new SearchTabPage(new StringsSearchPage { Configuration = StringsWindowConfiguration.CodeConfiguration }, SearchType.Code, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchCode")));
            comboBoxSearchDirection.Items.AddRange(new object[]
                                                   {
                                                       ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchDirectionDown"),
                                                       ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchDirectionUp")
                                                   });
            comboBoxSearchTarget.Items.AddRange(new object[]
                                                {
                                                    ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchResultsWindowNew"),
                                                    ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchResultsWindowReplace"),
                                                    ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchSearchResultsWindowAdd")
                                                });
            comboBoxSearchDirection.SelectedIndex = 0;
            comboBoxSearchTarget.SelectedIndex = 0;
            // A real state change from the designer's Checked = true, which fires the toggle
            // handler and disables the before inputs.
            checkBoxAdditionalBefore.Checked = false;
            checkBoxAdditionalAfter.Checked = false;
            comboBoxAdditionalTypeBefore.SelectedIndex = 0; // Hex
            comboBoxAdditionalTypeAfter.SelectedIndex = 0; // Hex
            // Called directly so the shared controls show page 0's settings from the start.
            LoadPageBaseParameters(0);
        }

        /// <summary>
        /// Creates the form on first access and returns that same object afterwards.
        /// </summary>
        public static FindWindow Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FindWindow();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Parameters of the currently selected search page, or null when no tab is selected or the
        /// selected tab is not a SearchTabPage (the as-cast yields null in both cases).
        /// </summary>
        internal SearchParameters SearchParameters
        {
            get
            {
                SearchTabPage tabPage = tabControl.SelectedTab as SearchTabPage;
                if (tabPage != null)
                {
                    SearchPage searchPage = tabPage.SearchPage;
                    return searchPage.Parameters;
                }
                return null;
            }
        }
        /// <summary>
        /// Written only on a successful Find, so after Cancel it still holds the kind from the last
        /// successful search, or the enum default if none has happened.
        /// </summary>
        internal SearchType SearchType { get; private set; }

        /// <summary>
        /// Copies the page's stored text color, background color and direction into the shared
        /// controls, so each tab keeps its own values across tab switches. It then calls the page's
        /// OnShown. Direction maps Downwards to index 0 and anything else to 1. Only colors are
        /// written back before Find; direction is written back only on Find.
        /// </summary>
        private void LoadPageBaseParameters(int pageIndex)
        {
            SearchTabPage tabPage = tabControl.TabPages[pageIndex] as SearchTabPage;
            if (tabPage != null)
            {
                SearchPage searchPage = tabPage.SearchPage;
                SearchParameters parameters = searchPage.Parameters;

                pictureBoxTextColor.BackColor = parameters.TextColor;
                pictureBoxBgColor.BackColor = parameters.BackgroundColor;
                comboBoxSearchDirection.SelectedIndex = parameters.SearchDirection == SearchDirection.Downwards ? 0 : 1;
                searchPage.OnShown();
            }
        }

        private void OnTabControlSelectedIndexChanged(object sender, EventArgs e)
        {
            // Every tab change reloads the shared controls from the newly selected page.
            LoadPageBaseParameters(tabControl.SelectedIndex);
        }

        /// <summary>
        /// Fails quietly without closing when the tab is not a search page, validation fails or the
        /// page has no parameters. The &amp;&amp; stops at the first failure, so additional-data
        /// errors appear only once the page itself validates.
        /// </summary>
        private void OnButtonFind_Click(object sender, EventArgs e)
        {
            SearchTabPage tabPage = tabControl.SelectedTab as SearchTabPage;
            if (tabPage != null)
            {
                SearchPage searchPage = tabPage.SearchPage;
                if (searchPage.ValidatePage() && ValidateAdditionalData())
                {
                    SearchParameters parameters = searchPage.Parameters;
                    if (parameters != null)
                    {
                        // Options are copied only here, so changes made before pressing Cancel
                        // never reach the parameters.
                        parameters.FindAll = checkBoxFindAll.Checked;
                        parameters.ShowSources = checkBoxShowComments.Checked;
                        parameters.SearchDirection = comboBoxSearchDirection.SelectedIndex == 0 ? SearchDirection.Downwards : SearchDirection.Upwards;
                        parameters.TextColor = pictureBoxTextColor.BackColor;
                        parameters.BackgroundColor = pictureBoxBgColor.BackColor;
                        // The combo's item order is relied on: index 0, 1 and 2 become the first
                        // three SearchOutputTarget values.
                        parameters.SearchOutputTarget = (SearchOutputTarget)comboBoxSearchTarget.SelectedIndex;
                        parameters.AdditionalData.ShowAdditionalDataBefore =
                            checkBoxAdditionalBefore.Checked;
                        // The before offset, length, filter and type are written only when the
                        // section is on; otherwise the parameters keep earlier values and only the
                        // show flag turns false.
                        if (checkBoxAdditionalBefore.Checked)
                        {
                            // Safe to parse without catching, because ValidateAdditionalData has
                            // already accepted this text.
                            parameters.AdditionalData.ShowBeforeCount =
                                IntParseEx(textBoxAdditionalOffsetBefore.Text);
                            parameters.AdditionalData.ShowBeforeLength =
                                IntParseEx(
                                    textBoxAdditionalLengthBefore.Text);
                            // An empty string stands for no filter when the Contains box is
                            // unchecked.
                            parameters.AdditionalData.ShowBeforeFilter =
                                checkBoxAdditionalBeforeFilter.Checked ? textBoxAdditionalContainsBefore.Text : string.Empty;
                            parameters.AdditionalData.BeforeType =
                                (AdditionalDataType)
                                comboBoxAdditionalTypeBefore.
                                    SelectedIndex;
                        }
                        parameters.AdditionalData.ShowAdditionalDataAfter =
                            checkBoxAdditionalAfter.Checked;
                        if (checkBoxAdditionalAfter.Checked)
                        {
                            parameters.AdditionalData.ShowAfterCount =
                                IntParseEx(textBoxAdditionalOffsetAfter.Text);
                            parameters.AdditionalData.ShowAfterLength =
                                IntParseEx(
                                    textBoxAdditionalLengthAfter.Text);
                            parameters.AdditionalData.ShowAfterFilter =
                                checkBoxAdditionalAfterFilter.Checked ? textBoxAdditionalContainsAfter.Text : string.Empty;
                            // True when the after data is measured from the end of the hit, false
                            // when measured from its start.
                            parameters.AdditionalData.ShowAfterAtResultEnd =
                                radioButtonAdditionalDataEndFromEnd.Checked;
                            parameters.AdditionalData.AfterType =
                                (AdditionalDataType)
                                comboBoxAdditionalTypeAfter.
                                    SelectedIndex;
                        }
                        SearchType = tabPage.SearchType;
                        // The result is set before Hide, so a caller waiting on the dialog sees
                        // OK.
                        DialogResult = DialogResult.OK;
                        Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Accepts decimal text, or hex after a 0x or 0X prefix. For example, "0x1A" gives 26,
        /// "0X10" gives 16 and "16" gives 16. Invalid text throws, as Int32.Parse does, so call it
        /// only after validation.
        /// </summary>
        private static int IntParseEx(string str)
        {
            if (str.ToLower().StartsWith("0x"))
            {
                return Int32.Parse(str.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
            }
            return Int32.Parse(str);
        }

        /// <summary>
        /// Non-throwing form of IntParseEx with the same prefix rule; it returns false and leaves
        /// offset at 0 on bad input, such as "0x" alone or "0xG1".
        /// </summary>
        private static bool IntTryParseEx(string str, out int offset)
        {
            if (str.ToLower().StartsWith("0x"))
            {
                return Int32.TryParse(str.Remove(0, 2), System.Globalization.NumberStyles.HexNumber, null, out offset);
            }
            return Int32.TryParse(str, out offset);
        }

        /// <summary>
        /// Checks only the enabled sections, in order before offset, before length, after offset,
        /// after length, and returns at the first failure so a single error is flagged.
        /// </summary>
        private bool ValidateAdditionalData()
        {
            if (errorProvider != null)
            {
                errorProvider.Dispose();
            }
            // before
            if (checkBoxAdditionalBefore.Checked)
            {
                // offset
                int size;
                // The before offset accepts decimal or 0x hex in the range 1 to 10000.
                if ((!IntTryParseEx(textBoxAdditionalOffsetBefore.Text, out size)) || (size <= 0) || (size > 10000))
                {
                    SetError(textBoxAdditionalOffsetBefore, ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidOffset", 1, 10000));
                    return false;
                }
                // length
                int length;
                // The before length is decimal only and bounded by the offset. For example, offset
                // 4 with length 4 passes, while length 5 fails with a message range of 1 to 4.
                if ((!Int32.TryParse(textBoxAdditionalLengthBefore.Text, out length)) || (length < 1) || (length > size))
                {
                    SetError(textBoxAdditionalLengthBefore, ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidLength", 1, size));
                    return false;
                }
            }
            // after
            if (checkBoxAdditionalAfter.Checked)
            {
                // offset
                int size;
                // Unlike before, an after offset of 0 is allowed, giving a range of 0 to 10000.
                if ((!IntTryParseEx(textBoxAdditionalOffsetAfter.Text, out size)) || (size < 0) || (size > 10000))
                {
                    SetError(textBoxAdditionalOffsetAfter, ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidOffset", 0, 10000));
                    return false;
                }
                // length
                int length;
                // The after length is decimal only, from 1 to 10000, independent of the after
                // offset.
                if ((!Int32.TryParse(textBoxAdditionalLengthAfter.Text, out length)) || (length < 1) || (length > 10000))
                {
                    SetError(textBoxAdditionalLengthAfter, ResourceService.GetString("PresentationDataDisplayHexDialogsFindWindowAdditionalDataErrorInvalidLength", 1, 10000));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces any earlier error provider so the previous marker goes away and only this
        /// control shows an error.
        /// </summary>
        private void SetError(Control control, String message)
        {
            if (errorProvider != null)
            {
                errorProvider.Dispose();
            }
            errorProvider = new ErrorProvider();
            errorProvider.SetError(control, message);
        }

        private void OnButtonCancel_Click(object sender, EventArgs e)
        {
            // Setting the result and hiding keeps the single instance alive with its current
            // values.
            DialogResult = DialogResult.Cancel;
            Hide();
        }

        /// <summary>
        /// The picked color is shown on the swatch and stored at once in the selected page's
        /// parameters, so it survives tab switches even without Find. If the color dialog is
        /// cancelled, nothing changes.
        /// </summary>
        private void OnPictureBoxTextColor_Click(object sender, EventArgs e)
        {
            ColorDialog dialog = new ColorDialog {Color = pictureBoxTextColor.BackColor};
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                pictureBoxTextColor.BackColor = dialog.Color;
                SearchParameters parameters = SearchParameters;
                if (parameters != null)
                {
                    parameters.TextColor = dialog.Color;
                }
            }
        }

        /// <summary>
        /// Same flow as the text color: a confirmed pick updates the swatch and the current page's
        /// background color right away.
        /// </summary>
        private void OnPictureBoxBgColor_Click(object sender, EventArgs e)
        {
            ColorDialog dialog = new ColorDialog {Color = pictureBoxBgColor.BackColor};
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                pictureBoxBgColor.BackColor = dialog.Color;
                SearchParameters parameters = SearchParameters;
                if (parameters != null)
                {
                    parameters.BackgroundColor = dialog.Color;
                }
            }
        }

        /// <summary>
        /// Enables the before inputs with the section check box; the Contains box also needs its
        /// filter box checked, so it stays disabled when the filter is off.
        /// </summary>
        private void OnAdditionDataBeforeToggle(object sender, EventArgs e)
        {
            bool isChecked = checkBoxAdditionalBefore.Checked;
            textBoxAdditionalOffsetBefore.Enabled = isChecked;
            textBoxAdditionalLengthBefore.Enabled = isChecked;
            comboBoxAdditionalTypeBefore.Enabled = isChecked;
            checkBoxAdditionalBeforeFilter.Enabled = isChecked;
            textBoxAdditionalContainsBefore.Enabled = isChecked && checkBoxAdditionalBeforeFilter.Checked;
        }

        /// <summary>
        /// Same as the before toggle, plus the two radio buttons that choose where the after data
        /// is measured from.
        /// </summary>
        private void OnAdditionDataAfterToggle(object sender, EventArgs e)
        {
            bool isChecked = checkBoxAdditionalAfter.Checked;
            textBoxAdditionalOffsetAfter.Enabled = isChecked;
            textBoxAdditionalLengthAfter.Enabled = isChecked;
            comboBoxAdditionalTypeAfter.Enabled = isChecked;
            checkBoxAdditionalAfterFilter.Enabled = isChecked;
            textBoxAdditionalContainsAfter.Enabled = isChecked && checkBoxAdditionalAfterFilter.Checked;
            radioButtonAdditionalDataEndFromStart.Enabled = isChecked;
            radioButtonAdditionalDataEndFromEnd.Enabled = isChecked;
        }


        /// <summary>
        /// Looks only at the filter box. This holds because the filter box is disabled, and cannot
        /// be clicked, while its section is off.
        /// </summary>
        private void OnCheckBoxAdditionalBeforeFilterCheckedChanged(object sender, EventArgs e)
        {
            textBoxAdditionalContainsBefore.Enabled = checkBoxAdditionalBeforeFilter.Checked;
        }

        /// <summary>
        /// Mirrors the before filter handler for the after section.
        /// </summary>
        private void OnCheckBoxAdditionalAfterFilterCheckedChanged(object sender, EventArgs e)
        {
            textBoxAdditionalContainsAfter.Enabled = checkBoxAdditionalAfterFilter.Checked;
        }
    }
}
