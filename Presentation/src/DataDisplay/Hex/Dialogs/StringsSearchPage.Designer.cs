namespace Presentation.DataDisplay.Hex.Dialogs
{
    internal partial class StringsSearchPage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.radioButtonLettersOnly = new System.Windows.Forms.RadioButton();
            this.radioButtonTextNumbersOnly = new System.Windows.Forms.RadioButton();
            this.radioButtonTextBoth = new System.Windows.Forms.RadioButton();
            this.checkBoxAllowSymbols = new System.Windows.Forms.CheckBox();
            this.groupBoxTextOptions = new System.Windows.Forms.GroupBox();
            this.numericUpDownTextMaxLength = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownTextMinLength = new System.Windows.Forms.NumericUpDown();
            this.labelTextMaxLength = new System.Windows.Forms.Label();
            this.labelTextMinLength = new System.Windows.Forms.Label();
            this.checkBoxShowLowMatchResults = new System.Windows.Forms.CheckBox();
            this.checkBoxUnique = new System.Windows.Forms.CheckBox();
            this.groupBoxType = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanelType = new System.Windows.Forms.FlowLayoutPanel();
            this.checkBoxTypeASCII = new System.Windows.Forms.CheckBox();
            this.checkBoxTypeUnicode = new System.Windows.Forms.CheckBox();
            this.checkBoxType7Bit = new System.Windows.Forms.CheckBox();
            this.checkBoxType7BitReversed = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.labelMaxNumberOfUpperLower = new System.Windows.Forms.Label();
            this.textBoxContainsWords = new System.Windows.Forms.TextBox();
            this.numericUpDownTextUpperLower = new System.Windows.Forms.NumericUpDown();
            this.labelMaxNumberOfLetterDigitSymbol = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxAdvanced = new Components.CollapsibleGroupBox.CollapsibleGroupBoxControl();
            this.label8 = new System.Windows.Forms.Label();
            this.numericUpDownTextNumberDigit = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownCharsPerSpace = new System.Windows.Forms.NumericUpDown();
            this.labelContainWords = new System.Windows.Forms.Label();
            this.numericUpDownImpropableChars = new System.Windows.Forms.NumericUpDown();
            this.labelSpaceRequiered = new System.Windows.Forms.Label();
            this.labelMinimumWords = new System.Windows.Forms.Label();
            this.textBoxImpropableChars = new System.Windows.Forms.TextBox();
            this.numericUpDownMinimumWords = new System.Windows.Forms.NumericUpDown();
            this.labelMaxAppearence = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBoxTextOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextMaxLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextMinLength)).BeginInit();
            this.groupBoxType.SuspendLayout();
            this.flowLayoutPanelType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextUpperLower)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            this.groupBoxAdvanced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextNumberDigit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCharsPerSpace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImpropableChars)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinimumWords)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // radioButtonLettersOnly
            // 
            this.radioButtonLettersOnly.AutoSize = true;
            this.radioButtonLettersOnly.Location = new System.Drawing.Point(11, 19);
            this.radioButtonLettersOnly.Name = "radioButtonLettersOnly";
            this.radioButtonLettersOnly.Size = new System.Drawing.Size(444, 17);
            this.radioButtonLettersOnly.TabIndex = 0;
            this.radioButtonLettersOnly.TabStop = true;
            this.radioButtonLettersOnly.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsLettersOnly");
            this.radioButtonLettersOnly.UseVisualStyleBackColor = true;
            this.radioButtonLettersOnly.CheckedChanged += new System.EventHandler(this.RadioButtonTextOptions_CheckedChanged);
            // 
            // radioButtonTextNumbersOnly
            // 
            this.radioButtonTextNumbersOnly.AutoSize = true;
            this.radioButtonTextNumbersOnly.Location = new System.Drawing.Point(11, 42);
            this.radioButtonTextNumbersOnly.Name = "radioButtonTextNumbersOnly";
            this.radioButtonTextNumbersOnly.Size = new System.Drawing.Size(454, 17);
            this.radioButtonTextNumbersOnly.TabIndex = 1;
            this.radioButtonTextNumbersOnly.TabStop = true;
            this.radioButtonTextNumbersOnly.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsNumbersOnly");
            this.radioButtonTextNumbersOnly.UseVisualStyleBackColor = true;
            this.radioButtonTextNumbersOnly.CheckedChanged += new System.EventHandler(this.RadioButtonTextOptions_CheckedChanged);
            // 
            // radioButtonTextBoth
            // 
            this.radioButtonTextBoth.AutoSize = true;
            this.radioButtonTextBoth.Location = new System.Drawing.Point(11, 65);
            this.radioButtonTextBoth.Name = "radioButtonTextBoth";
            this.radioButtonTextBoth.Size = new System.Drawing.Size(413, 17);
            this.radioButtonTextBoth.TabIndex = 2;
            this.radioButtonTextBoth.TabStop = true;
            this.radioButtonTextBoth.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsBoth");
            this.radioButtonTextBoth.UseVisualStyleBackColor = true;
            this.radioButtonTextBoth.CheckedChanged += new System.EventHandler(this.RadioButtonTextOptions_CheckedChanged);
            // 
            // checkBoxAllowSymbols
            // 
            this.checkBoxAllowSymbols.AutoSize = true;
            this.checkBoxAllowSymbols.Location = new System.Drawing.Point(160, 42);
            this.checkBoxAllowSymbols.Name = "checkBoxAllowSymbols";
            this.checkBoxAllowSymbols.Size = new System.Drawing.Size(456, 17);
            this.checkBoxAllowSymbols.TabIndex = 3;
            this.checkBoxAllowSymbols.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsAllowSymbols");
            this.checkBoxAllowSymbols.UseVisualStyleBackColor = true;
            this.checkBoxAllowSymbols.CheckedChanged += new System.EventHandler(this.CheckBoxAllowSymbols_CheckedChanged);
            // 
            // groupBoxTextOptions
            // 
            this.groupBoxTextOptions.Controls.Add(this.numericUpDownTextMaxLength);
            this.groupBoxTextOptions.Controls.Add(this.numericUpDownTextMinLength);
            this.groupBoxTextOptions.Controls.Add(this.labelTextMaxLength);
            this.groupBoxTextOptions.Controls.Add(this.labelTextMinLength);
            this.groupBoxTextOptions.Controls.Add(this.radioButtonLettersOnly);
            this.groupBoxTextOptions.Controls.Add(this.checkBoxShowLowMatchResults);
            this.groupBoxTextOptions.Controls.Add(this.checkBoxUnique);
            this.groupBoxTextOptions.Controls.Add(this.checkBoxAllowSymbols);
            this.groupBoxTextOptions.Controls.Add(this.radioButtonTextBoth);
            this.groupBoxTextOptions.Controls.Add(this.radioButtonTextNumbersOnly);
            this.groupBoxTextOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxTextOptions.Location = new System.Drawing.Point(3, 3);
            this.groupBoxTextOptions.Name = "groupBoxTextOptions";
            this.groupBoxTextOptions.Size = new System.Drawing.Size(314, 143);
            this.groupBoxTextOptions.TabIndex = 5;
            this.groupBoxTextOptions.TabStop = false;
            this.groupBoxTextOptions.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptions");
            // 
            // numericUpDownTextMaxLength
            // 
            this.numericUpDownTextMaxLength.Location = new System.Drawing.Point(180, 118);
            this.numericUpDownTextMaxLength.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.numericUpDownTextMaxLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTextMaxLength.Name = "numericUpDownTextMaxLength";
            this.numericUpDownTextMaxLength.Size = new System.Drawing.Size(108, 20);
            this.numericUpDownTextMaxLength.TabIndex = 8;
            this.numericUpDownTextMaxLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTextMaxLength.ValueChanged += new System.EventHandler(this.NumericUpDownTextMaxLength_ValueChanged);
            this.numericUpDownTextMaxLength.Validating += new System.ComponentModel.CancelEventHandler(this.OnMinMaxValidating);
            // 
            // numericUpDownTextMinLength
            // 
            this.numericUpDownTextMinLength.Location = new System.Drawing.Point(180, 91);
            this.numericUpDownTextMinLength.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownTextMinLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTextMinLength.Name = "numericUpDownTextMinLength";
            this.numericUpDownTextMinLength.Size = new System.Drawing.Size(108, 20);
            this.numericUpDownTextMinLength.TabIndex = 7;
            this.numericUpDownTextMinLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownTextMinLength.ValueChanged += new System.EventHandler(this.NumericUpDownTextMinLength_ValueChanged);
            this.numericUpDownTextMinLength.Validating += new System.ComponentModel.CancelEventHandler(this.OnMinMaxValidating);
            // 
            // labelTextMaxLength
            // 
            this.labelTextMaxLength.AutoSize = true;
            this.labelTextMaxLength.Location = new System.Drawing.Point(8, 120);
            this.labelTextMaxLength.Name = "labelTextMaxLength";
            this.labelTextMaxLength.Size = new System.Drawing.Size(444, 13);
            this.labelTextMaxLength.TabIndex = 6;
            this.labelTextMaxLength.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsMaximalLength");
            // 
            // labelTextMinLength
            // 
            this.labelTextMinLength.AutoSize = true;
            this.labelTextMinLength.Location = new System.Drawing.Point(8, 94);
            this.labelTextMinLength.Name = "labelTextMinLength";
            this.labelTextMinLength.Size = new System.Drawing.Size(441, 13);
            this.labelTextMinLength.TabIndex = 5;
            this.labelTextMinLength.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsMinimalLength");
            // 
            // checkBoxShowLowMatchResults
            // 
            this.checkBoxShowLowMatchResults.AutoSize = true;
            this.checkBoxShowLowMatchResults.Location = new System.Drawing.Point(160, 65);
            this.checkBoxShowLowMatchResults.Name = "checkBoxShowLowMatchResults";
            this.checkBoxShowLowMatchResults.Size = new System.Drawing.Size(504, 17);
            this.checkBoxShowLowMatchResults.TabIndex = 4;
            this.checkBoxShowLowMatchResults.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsShowLowMatchResults");
            this.checkBoxShowLowMatchResults.UseVisualStyleBackColor = true;
            this.checkBoxShowLowMatchResults.CheckedChanged += new System.EventHandler(this.CheckBoxShowLowMatchResults_CheckedChanged);
            // 
            // checkBoxUnique
            // 
            this.checkBoxUnique.AutoSize = true;
            this.checkBoxUnique.Location = new System.Drawing.Point(160, 20);
            this.checkBoxUnique.Name = "checkBoxUnique";
            this.checkBoxUnique.Size = new System.Drawing.Size(461, 17);
            this.checkBoxUnique.TabIndex = 3;
            this.checkBoxUnique.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsUniqueResults");
            this.checkBoxUnique.UseVisualStyleBackColor = true;
            this.checkBoxUnique.CheckedChanged += new System.EventHandler(this.CheckBoxUnique_CheckedChanged);
            // 
            // groupBoxType
            // 
            this.groupBoxType.AutoSize = true;
            this.groupBoxType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBoxType.Controls.Add(this.flowLayoutPanelType);
            this.groupBoxType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxType.Location = new System.Drawing.Point(3, 152);
            this.groupBoxType.Name = "groupBoxType";
            this.groupBoxType.Size = new System.Drawing.Size(314, 42);
            this.groupBoxType.TabIndex = 4;
            this.groupBoxType.TabStop = false;
            this.groupBoxType.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsType");
            // 
            // flowLayoutPanelType
            // 
            this.flowLayoutPanelType.AutoSize = true;
            this.flowLayoutPanelType.Controls.Add(this.checkBoxTypeASCII);
            this.flowLayoutPanelType.Controls.Add(this.checkBoxTypeUnicode);
            this.flowLayoutPanelType.Controls.Add(this.checkBoxType7Bit);
            this.flowLayoutPanelType.Controls.Add(this.checkBoxType7BitReversed);
            this.flowLayoutPanelType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelType.Location = new System.Drawing.Point(3, 16);
            this.flowLayoutPanelType.Name = "flowLayoutPanelType";
            this.flowLayoutPanelType.Size = new System.Drawing.Size(308, 23);
            this.flowLayoutPanelType.TabIndex = 3;
            // 
            // checkBoxTypeASCII
            // 
            this.checkBoxTypeASCII.AutoSize = true;
            this.checkBoxTypeASCII.Location = new System.Drawing.Point(3, 3);
            this.checkBoxTypeASCII.Name = "checkBoxTypeASCII";
            this.checkBoxTypeASCII.Size = new System.Drawing.Size(386, 17);
            this.checkBoxTypeASCII.TabIndex = 0;
            this.checkBoxTypeASCII.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTypeASCII");
            this.checkBoxTypeASCII.UseVisualStyleBackColor = true;
            this.checkBoxTypeASCII.CheckedChanged += new System.EventHandler(this.CheckBoxTextType_CheckedChanged);
            // 
            // checkBoxTypeUnicode
            // 
            this.checkBoxTypeUnicode.AutoSize = true;
            this.checkBoxTypeUnicode.Location = new System.Drawing.Point(3, 26);
            this.checkBoxTypeUnicode.Name = "checkBoxTypeUnicode";
            this.checkBoxTypeUnicode.Size = new System.Drawing.Size(399, 17);
            this.checkBoxTypeUnicode.TabIndex = 1;
            this.checkBoxTypeUnicode.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTypeUnicode");
            this.checkBoxTypeUnicode.UseVisualStyleBackColor = true;
            this.checkBoxTypeUnicode.CheckedChanged += new System.EventHandler(this.CheckBoxTextType_CheckedChanged);
            // 
            // checkBoxType7Bit
            // 
            this.checkBoxType7Bit.AutoSize = true;
            this.checkBoxType7Bit.Location = new System.Drawing.Point(3, 49);
            this.checkBoxType7Bit.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.checkBoxType7Bit.Name = "checkBoxType7Bit";
            this.checkBoxType7Bit.Size = new System.Drawing.Size(377, 17);
            this.checkBoxType7Bit.TabIndex = 2;
            this.checkBoxType7Bit.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsType7Bit");
            this.checkBoxType7Bit.UseVisualStyleBackColor = true;
            this.checkBoxType7Bit.CheckedChanged += new System.EventHandler(this.CheckBoxTextType_CheckedChanged);
            // 
            // checkBoxType7BitReversed
            // 
            this.checkBoxType7BitReversed.AutoSize = true;
            this.checkBoxType7BitReversed.Location = new System.Drawing.Point(3, 69);
            this.checkBoxType7BitReversed.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.checkBoxType7BitReversed.Name = "checkBoxType7BitReversed";
            this.checkBoxType7BitReversed.Size = new System.Drawing.Size(423, 17);
            this.checkBoxType7BitReversed.TabIndex = 3;
            this.checkBoxType7BitReversed.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsType7BitReversed");
            this.checkBoxType7BitReversed.UseVisualStyleBackColor = true;
            this.checkBoxType7BitReversed.CheckedChanged += new System.EventHandler(this.CheckBoxTextType_CheckedChanged);
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 250;
            // 
            // labelMaxNumberOfUpperLower
            // 
            this.labelMaxNumberOfUpperLower.AutoSize = true;
            this.labelMaxNumberOfUpperLower.Location = new System.Drawing.Point(3, 19);
            this.labelMaxNumberOfUpperLower.Name = "labelMaxNumberOfUpperLower";
            this.labelMaxNumberOfUpperLower.Size = new System.Drawing.Size(452, 13);
            this.labelMaxNumberOfUpperLower.TabIndex = 0;
            this.labelMaxNumberOfUpperLower.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedMaxCaseSwitches");
            // 
            // textBoxContainsWords
            // 
            this.textBoxContainsWords.Location = new System.Drawing.Point(6, 192);
            this.textBoxContainsWords.Name = "textBoxContainsWords";
            this.textBoxContainsWords.Size = new System.Drawing.Size(283, 20);
            this.textBoxContainsWords.TabIndex = 8;
            this.textBoxContainsWords.TextChanged += new System.EventHandler(this.TextBoxContainsWords_TextChanged);
            // 
            // numericUpDownTextUpperLower
            // 
            this.numericUpDownTextUpperLower.Location = new System.Drawing.Point(333, 17);
            this.numericUpDownTextUpperLower.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownTextUpperLower.Name = "numericUpDownTextUpperLower";
            this.numericUpDownTextUpperLower.Size = new System.Drawing.Size(41, 20);
            this.numericUpDownTextUpperLower.TabIndex = 9;
            this.numericUpDownTextUpperLower.ValueChanged += new System.EventHandler(this.NumericUpDownTextUpperLower_ValueChanged);
            // 
            // labelMaxNumberOfLetterDigitSymbol
            // 
            this.labelMaxNumberOfLetterDigitSymbol.AutoSize = true;
            this.labelMaxNumberOfLetterDigitSymbol.Location = new System.Drawing.Point(3, 44);
            this.labelMaxNumberOfLetterDigitSymbol.Name = "labelMaxNumberOfLetterDigitSymbol";
            this.labelMaxNumberOfLetterDigitSymbol.Size = new System.Drawing.Size(510, 13);
            this.labelMaxNumberOfLetterDigitSymbol.TabIndex = 1;
            this.labelMaxNumberOfLetterDigitSymbol.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedMaxLetterDigitSymbolSwitches");
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.groupBoxAdvanced, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.groupBoxTextOptions, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.groupBoxType, 0, 2);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 6;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(320, 450);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // groupBoxAdvanced
            // 
            this.groupBoxAdvanced.AutoSize = true;
            this.groupBoxAdvanced.Controls.Add(this.label8);
            this.groupBoxAdvanced.Controls.Add(this.labelMaxNumberOfUpperLower);
            this.groupBoxAdvanced.Controls.Add(this.numericUpDownTextNumberDigit);
            this.groupBoxAdvanced.Controls.Add(this.numericUpDownCharsPerSpace);
            this.groupBoxAdvanced.Controls.Add(this.labelContainWords);
            this.groupBoxAdvanced.Controls.Add(this.numericUpDownImpropableChars);
            this.groupBoxAdvanced.Controls.Add(this.textBoxContainsWords);
            this.groupBoxAdvanced.Controls.Add(this.labelSpaceRequiered);
            this.groupBoxAdvanced.Controls.Add(this.numericUpDownTextUpperLower);
            this.groupBoxAdvanced.Controls.Add(this.labelMinimumWords);
            this.groupBoxAdvanced.Controls.Add(this.textBoxImpropableChars);
            this.groupBoxAdvanced.Controls.Add(this.numericUpDownMinimumWords);
            this.groupBoxAdvanced.Controls.Add(this.labelMaxNumberOfLetterDigitSymbol);
            this.groupBoxAdvanced.Controls.Add(this.labelMaxAppearence);
            this.groupBoxAdvanced.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxAdvanced.Location = new System.Drawing.Point(3, 200);
            this.groupBoxAdvanced.Name = "groupBoxAdvanced";
            this.groupBoxAdvanced.Size = new System.Drawing.Size(314, 231);
            this.groupBoxAdvanced.TabIndex = 2;
            this.groupBoxAdvanced.TabStop = false;
            this.groupBoxAdvanced.Text = Common.Resources.ResourceService.GetString("GlobalAdvanced");
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label8.Location = new System.Drawing.Point(293, 149);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(15, 15);
            this.label8.TabIndex = 13;
            this.label8.Text = "<";
            this.label8.Click += new System.EventHandler(this.ButtonRestoreImpropableChars_Click);
            // 
            // numericUpDownTextNumberDigit
            // 
            this.numericUpDownTextNumberDigit.Location = new System.Drawing.Point(333, 42);
            this.numericUpDownTextNumberDigit.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownTextNumberDigit.Name = "numericUpDownTextNumberDigit";
            this.numericUpDownTextNumberDigit.Size = new System.Drawing.Size(41, 20);
            this.numericUpDownTextNumberDigit.TabIndex = 10;
            this.numericUpDownTextNumberDigit.ValueChanged += new System.EventHandler(this.NumericUpDownTextNumberDigit_ValueChanged);
            // 
            // numericUpDownCharsPerSpace
            // 
            this.numericUpDownCharsPerSpace.Location = new System.Drawing.Point(333, 93);
            this.numericUpDownCharsPerSpace.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownCharsPerSpace.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownCharsPerSpace.Name = "numericUpDownCharsPerSpace";
            this.numericUpDownCharsPerSpace.Size = new System.Drawing.Size(41, 20);
            this.numericUpDownCharsPerSpace.TabIndex = 11;
            this.numericUpDownCharsPerSpace.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownCharsPerSpace.ValueChanged += new System.EventHandler(this.NumericUpDownCharsPerSpace_ValueChanged);
            // 
            // labelContainWords
            // 
            this.labelContainWords.AutoSize = true;
            this.labelContainWords.Location = new System.Drawing.Point(3, 173);
            this.labelContainWords.Name = "labelContainWords";
            this.labelContainWords.Size = new System.Drawing.Size(500, 13);
            this.labelContainWords.TabIndex = 7;
            this.labelContainWords.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedContainsTheFollowingWords");
            // 
            // numericUpDownImpropableChars
            // 
            this.numericUpDownImpropableChars.Location = new System.Drawing.Point(333, 120);
            this.numericUpDownImpropableChars.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownImpropableChars.Name = "numericUpDownImpropableChars";
            this.numericUpDownImpropableChars.Size = new System.Drawing.Size(41, 20);
            this.numericUpDownImpropableChars.TabIndex = 12;
            this.numericUpDownImpropableChars.ValueChanged += new System.EventHandler(this.NumericUpDownImpropableChars_ValueChanged);
            // 
            // labelSpaceRequiered
            // 
            this.labelSpaceRequiered.AutoSize = true;
            this.labelSpaceRequiered.Location = new System.Drawing.Point(3, 95);
            this.labelSpaceRequiered.Name = "labelSpaceRequiered";
            this.labelSpaceRequiered.Size = new System.Drawing.Size(498, 13);
            this.labelSpaceRequiered.TabIndex = 3;
            this.labelSpaceRequiered.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedSpaceRequiredEachXChars");
            // 
            // labelMinimumWords
            // 
            this.labelMinimumWords.AutoSize = true;
            this.labelMinimumWords.Location = new System.Drawing.Point(3, 70);
            this.labelMinimumWords.Name = "labelMinimumWords";
            this.labelMinimumWords.Size = new System.Drawing.Size(437, 13);
            this.labelMinimumWords.TabIndex = 2;
            this.labelMinimumWords.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedMinimumWords");
            // 
            // textBoxImpropableChars
            // 
            this.textBoxImpropableChars.Location = new System.Drawing.Point(6, 146);
            this.textBoxImpropableChars.Name = "textBoxImpropableChars";
            this.textBoxImpropableChars.Size = new System.Drawing.Size(283, 20);
            this.textBoxImpropableChars.TabIndex = 6;
            this.textBoxImpropableChars.TextChanged += new System.EventHandler(this.TextBoxImpropableChars_TextChanged);
            // 
            // numericUpDownMinimumWords
            // 
            this.numericUpDownMinimumWords.Location = new System.Drawing.Point(333, 68);
            this.numericUpDownMinimumWords.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownMinimumWords.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinimumWords.Name = "numericUpDownMinimumWords";
            this.numericUpDownMinimumWords.Size = new System.Drawing.Size(41, 20);
            this.numericUpDownMinimumWords.TabIndex = 10;
            this.numericUpDownMinimumWords.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinimumWords.ValueChanged += new System.EventHandler(this.NumericUpDownMinimumWords_ValueChanged);
            // 
            // labelMaxAppearence
            // 
            this.labelMaxAppearence.AutoSize = true;
            this.labelMaxAppearence.Location = new System.Drawing.Point(3, 122);
            this.labelMaxAppearence.Name = "labelMaxAppearence";
            this.labelMaxAppearence.Size = new System.Drawing.Size(465, 13);
            this.labelMaxAppearence.TabIndex = 5;
            this.labelMaxAppearence.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedMaxCharAppearence");
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // StringsSearchPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "StringsSearchPage";
            this.Size = new System.Drawing.Size(320, 450);
            this.groupBoxTextOptions.ResumeLayout(false);
            this.groupBoxTextOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextMaxLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextMinLength)).EndInit();
            this.groupBoxType.ResumeLayout(false);
            this.groupBoxType.PerformLayout();
            this.flowLayoutPanelType.ResumeLayout(false);
            this.flowLayoutPanelType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextUpperLower)).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.groupBoxAdvanced.ResumeLayout(false);
            this.groupBoxAdvanced.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTextNumberDigit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCharsPerSpace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownImpropableChars)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinimumWords)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxTextOptions;
        private System.Windows.Forms.RadioButton radioButtonLettersOnly;
        private System.Windows.Forms.CheckBox checkBoxAllowSymbols;
        private System.Windows.Forms.RadioButton radioButtonTextBoth;
        private System.Windows.Forms.RadioButton radioButtonTextNumbersOnly;
        private System.Windows.Forms.GroupBox groupBoxType;
        private System.Windows.Forms.CheckBox checkBoxType7Bit;
        private System.Windows.Forms.CheckBox checkBoxTypeASCII;
        private System.Windows.Forms.NumericUpDown numericUpDownTextMinLength;
        private System.Windows.Forms.Label labelTextMinLength;
        private System.Windows.Forms.NumericUpDown numericUpDownTextMaxLength;
        private System.Windows.Forms.Label labelTextMaxLength;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.CheckBox checkBoxShowLowMatchResults;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.NumericUpDown numericUpDownCharsPerSpace;
        private System.Windows.Forms.Label labelMaxNumberOfUpperLower;
        private System.Windows.Forms.Label labelSpaceRequiered;
        private System.Windows.Forms.TextBox textBoxImpropableChars;
        private System.Windows.Forms.Label labelMaxAppearence;
        private System.Windows.Forms.Label labelMinimumWords;
        private System.Windows.Forms.TextBox textBoxContainsWords;
        private System.Windows.Forms.Label labelContainWords;
        private System.Windows.Forms.NumericUpDown numericUpDownTextNumberDigit;
        private System.Windows.Forms.NumericUpDown numericUpDownImpropableChars;
        private System.Windows.Forms.NumericUpDown numericUpDownTextUpperLower;
        private System.Windows.Forms.NumericUpDown numericUpDownMinimumWords;
        private System.Windows.Forms.Label labelMaxNumberOfLetterDigitSymbol;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label label8;
        private Components.CollapsibleGroupBox.CollapsibleGroupBoxControl groupBoxAdvanced;
        private System.Windows.Forms.CheckBox checkBoxUnique;
        private System.Windows.Forms.CheckBox checkBoxType7BitReversed;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelType;
        private System.Windows.Forms.CheckBox checkBoxTypeUnicode;
    }
}
