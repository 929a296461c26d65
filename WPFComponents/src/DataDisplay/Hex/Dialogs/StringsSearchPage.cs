/*
 * A WinForms page for setting up a text-string search over hex data, holding one
 * StringSearchParameters object that its controls both show and edit. Assigning Configuration sets
 * which controls are visible, can swap in the configuration's own parameters, and then pushes
 * every parameter value into the controls. From then on, each control's change handler writes
 * straight back into that same object, and the checked text-type boxes are folded into a flags
 * value. ValidatePage rejects an empty type selection or a non-positive minimum length, then
 * attaches one search provider per chosen text type to the parameters, which the Parameters
 * property hands out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Common.Resources;
using Components.CollapsibleGroupBox;
using Zalvetor.LegacyPlugins.Search.String;
using WPFComponents.DataDisplay.Hex.Search.String;
using WPFComponents.DataDisplay.Hex.Search.String.Providers;
using System.Drawing;
using Services.Configuration;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.DataDisplay.Hex.Search;
using Services.Messages;

namespace WPFComponents.DataDisplay.Hex.Dialogs
{
    /// <summary>
    /// Implmenetation of search page for the string finding.
    /// </summary>
    internal class StringsSearchPage : SearchPage
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so any handler raised inside
        /// InitializeComponent would write into this first object. The constructor replaces it with
        /// the object it builds.
        /// </summary>
        private StringSearchParameters _searchParameters=new StringSearchParameters();
        /// <summary>
        /// Stays null until the Configuration property is set, and UpdateConfiguration skips the UI
        /// step while it is null.
        /// </summary>
        StringsWindowConfiguration _configuration;
        /// <summary>
        /// Flags built from the four type checkboxes. It is overwritten by UpdateUI from the
        /// configuration's default and rebuilt by CheckBoxTextType_CheckedChanged on every checkbox
        /// change.
        /// </summary>
        TextTypes _textTypes;

        /// <summary>
        /// Default ctor
        /// </summary>
        public StringsSearchPage()
        {
            // Controls and their handlers must exist before the parameters are built, since later
            // syncing writes into them.
            InitializeComponent();

            HexDataViewConfiguration hexDataViewConfiguration = ConfigurationService.GetSection <HexDataViewConfiguration>();
            
            // The default search parameters take their text color from the hex view's
            // configuration section and use a cyan background.
            _searchParameters = new StringSearchParameters
                                    {
                                        TextColor = hexDataViewConfiguration.HexDataColor,
                                        BackgroundColor = Color.Cyan
                                    };
        }

        /// <summary>
        /// Go into the configuration and update the UI.
        /// </summary>
        private void UpdateConfiguration()
        {
            // With no configuration set, the visible controls and the current parameters are kept,
            // and only the controls are re-synced below.
            if (_configuration != null)
            {
                // UpdateUI must run before UpdateParameters, because it sets _textTypes to the
                // configuration's default, which GetTextTypes then shows in the checkboxes.
                UpdateUI(_configuration);
                // The configuration's own parameters object becomes the live one that all handlers
                // edit from now on. If the configuration has none, the current object is kept.
                _searchParameters = _configuration.StringSearchParameters ?? _searchParameters;
            }

            // Runs in both branches so the controls always reflect whichever parameters object is
            // now current.
            UpdateParameters();
        }

        /// <summary>
        /// Update the UI to target the wanted configuration.
        /// </summary>
        /// <param name="configuration">the configuration</param>
        private void UpdateUI(StringsWindowConfiguration configuration)
        {
            // Each configuration flag shows or hides one option. A hidden control still holds a
            // value, and its handler still updates the parameters whenever that value changes.
            radioButtonLettersOnly.Visible = configuration.LetterOnly;
            radioButtonTextNumbersOnly.Visible = configuration.NumbersOnly;
            radioButtonTextBoth.Visible = configuration.TextBoth;
            checkBoxAllowSymbols.Visible = configuration.AllowSymbols;
            checkBoxUnique.Visible = configuration.UniqueResultsOnly;
            checkBoxShowLowMatchResults.Visible = configuration.LowMatchResults;

            // The chained assignment gives the label and its input the same visibility.
            labelTextMinLength.Visible = numericUpDownTextMinLength.Visible = configuration.MinimalLength;
            labelTextMaxLength.Visible = numericUpDownTextMaxLength.Visible = configuration.MaximalLength;

            groupBoxTextOptions.Visible = configuration.TextOptionsUI;

            // The text type comes from the configuration rather than from the parameters object,
            // so it replaces any earlier checkbox selection.
            _textTypes = configuration.DefaultTextType;

            checkBoxTypeASCII.Visible = configuration.ASCII;
            checkBoxType7Bit.Visible = configuration.SevenBIT;
            checkBoxType7BitReversed.Visible = configuration.SevenBIT;

            groupBoxType.Visible = configuration.TypeOptionsUI;

            labelMaxNumberOfUpperLower.Visible = numericUpDownTextUpperLower.Visible = configuration.MaxNumberOfUpperLower;
            labelMaxNumberOfLetterDigitSymbol.Visible = numericUpDownTextNumberDigit.Visible = configuration.MaxNumberOfLetterDigitSymbol;
            labelMinimumWords.Visible = numericUpDownMinimumWords.Visible = configuration.MinimumWords;
            labelSpaceRequiered.Visible = numericUpDownCharsPerSpace.Visible = configuration.SpaceRequiered;
            labelMaxAppearence.Visible = textBoxImpropableChars.Visible = configuration.MaxAppearence;
            labelContainWords.Visible = textBoxContainsWords.Visible = configuration.ContainWords;

            groupBoxAdvanced.Visible = configuration.AdvancedUI;
            // Sets whether the advanced options start folded. This is separate from whether the
            // whole group is shown.
            groupBoxAdvanced.Collapsed = configuration.IsCollapsed;
        }

        /// <summary>
        /// Update the current parameters
        /// </summary>
        private void UpdateParameters()
        {
            // Without a parameters object there is nothing to copy into the controls, so the
            // controls keep their current state.
            if (_searchParameters == null)
            {
                return;
            }

            // Setting Checked raises the checkbox's CheckedChanged handler whenever the value
            // changes. That handler writes the same value back into the parameters, so this sync
            // does not alter them.
            checkBoxAllowSymbols.Checked = _searchParameters.AllowSymbols;

            // Only the three listed options select a radio button. Any other value leaves the
            // radio group as it was.
            switch (_searchParameters.TextOptions)
            {
                case TextOptions.Numbers:
                    radioButtonTextNumbersOnly.Checked = true;
                    break;

                case TextOptions.Letters:
                    radioButtonLettersOnly.Checked = true;
                    break;

                case TextOptions.Both:
                    radioButtonTextBoth.Checked = true;
                    break;
            }

            // Numeric values are written through the Text property as decimal strings. For
            // example, a MinLength of 4 becomes "4".
            numericUpDownTextMinLength.Text = _searchParameters.MinLength.ToString();
            numericUpDownTextMaxLength.Text = _searchParameters.MaxLength.ToString();
            numericUpDownCharsPerSpace.Text = _searchParameters.MaxCharsPerSpace.ToString();
            numericUpDownTextNumberDigit.Text = _searchParameters.MaxNumberLetterCharChange.ToString();
            numericUpDownTextUpperLower.Text = _searchParameters.MaxUpperLowerChange.ToString();
            numericUpDownImpropableChars.Text = _searchParameters.MaxImpropableChars.ToString();
            numericUpDownMinimumWords.Text = _searchParameters.MinWords.ToString();

            // The word set is joined with commas, matching the separator that
            // TextBoxContainsWords_TextChanged splits on, so the text box round-trips the set.
            textBoxContainsWords.Text = GetTextFromCollection(_searchParameters.CustomWords, ',');
            textBoxImpropableChars.Text = _searchParameters.ImpropableCharsList;

            // Shows the current _textTypes in the type checkboxes.
            GetTextTypes();

            checkBoxShowLowMatchResults.Checked = _searchParameters.ShowLowMatchResults;
            checkBoxUnique.Checked = _searchParameters.Unique;
        }

        /// <summary>
        /// Validate the current page (parameters)
        /// </summary>
        /// <returns>true if the page is valid for performing a search</returns>
        public override bool ValidatePage()
        {
            // Rebuilds CustomWords from the text box before validating. The handler ignores its
            // sender and event arguments, so passing nulls is enough.
            TextBoxContainsWords_TextChanged(null, null);

            // At least one text type must be ticked. Otherwise no search provider could be built.
            if (_textTypes == TextTypes.None)
            {
                MessageService.Show(
                    ResourceService.GetString(
                        "ClientDataDisplayHexDataDisplayDialogsStringsSearchPageErrorTextType"),
                    ResourceService.GetString("GlobalError"), MessageInput.OkOnly, MessageType.Error);

                return false;
            }

            // MinLength must be at least 1. The min-length control does not go below 1, but a
            // configuration's parameters can carry any value.
            if (_searchParameters.MinLength <= 0)
            {
                MessageService.Show(
                    ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsStringsSearchPageMinimalString"),
                    ResourceService.GetString("GlobalError"), MessageInput.OkOnly, MessageType.Error);

                return false;
            }

            // Providers are built only after every check has passed, so a rejected page leaves
            // SelectedSearchProviders untouched.
            SetSearchProviders();           
            return true;
        }

        /// <summary>
        /// Get the text types requested
        /// </summary>
        private void GetTextTypes()
        {
            TextTypes textTypes = _textTypes;
            checkBoxTypeASCII.Checked = (textTypes & TextTypes.Ascii) != TextTypes.None;
            checkBoxType7Bit.Checked = (textTypes & TextTypes.SevenBit) != TextTypes.None;
            checkBoxType7BitReversed.Checked = (textTypes & TextTypes.SevenBitReversed) != TextTypes.None;
            checkBoxTypeUnicode.Checked = (textTypes & TextTypes.Unicode) != TextTypes.None;
        }

        /// <summary>
        /// Create search provider list
        /// </summary>
        private void SetSearchProviders()
        {
            // One provider per selected flag, added in a fixed order: 7-bit, reversed 7-bit,
            // ASCII, Unicode. Example: Ascii|SevenBit gives [Strings7Bit(reversed false),
            // StringsASCIISearch]. Every provider gets the same parameters object.
            List<ISearchProvider> providers = new List<ISearchProvider>();

            if ((_textTypes & TextTypes.SevenBit) != 0)
            {
                ISearchProvider sevenBitProvider = new Strings7Bit(_searchParameters, false);
                providers.Add(sevenBitProvider);
            }

            if ((_textTypes & TextTypes.SevenBitReversed) != 0)
            {
                // The same 7-bit provider type, with its second argument set to true for the
                // reversed variant.
                ISearchProvider sevenBitProvider = new Strings7Bit(_searchParameters,true);
                providers.Add(sevenBitProvider);
            }

            if ((_textTypes & TextTypes.Ascii) != 0)
            {
                ISearchProvider asciiProvider = new StringsASCIISearch(_searchParameters);
                providers.Add(asciiProvider);
            }

            if ((_textTypes & TextTypes.Unicode) != 0)
            {
                ISearchProvider unicodeProvider = new StringUnicodeSearch(_searchParameters);
                providers.Add(unicodeProvider);
            }

            // If no flag matched, the previous SelectedSearchProviders array is left in place
            // rather than cleared.
            if (providers.Count > 0)
            {
                _searchParameters.SelectedSearchProviders = providers.ToArray();
            }
        }

        /// <summary>
        /// Package a hash to one string seperated with the seperator character.
        /// </summary>
        /// <param name="collection">the hash\array.</param>
        /// <param name="seperator">the seperator.</param>
        /// <returns>a formated string.</returns>
        public static string GetTextFromCollection(System.Collections.IEnumerable collection, char seperator)
        {
            // Each item is appended with a trailing separator, and the last character is cut off
            // afterwards. Example: {"a","b"} with ',' builds "a,b," and returns "a,b".
            StringBuilder builder = new StringBuilder();
            foreach (var word in collection)
            {
                builder.Append(word.ToString() + seperator);
            }

            // An empty collection leaves the builder empty, and the result is an empty string.
            if (builder.Length > 0)
            {
                return builder.ToString(0, builder.Length - 1);
            }
            else
            {
                return "";
            }
        }
        #region Events

        /// <summary>
        /// Handles the text options raido boxes.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void RadioButtonTextOptions_CheckedChanged(object sender, EventArgs e)
        {
            // The radio buttons share one handler. The first checked button wins, and if none is
            // checked the option stays as it was.
            if (radioButtonLettersOnly.Checked)
            {
                _searchParameters.TextOptions = TextOptions.Letters;
            }
            else if (radioButtonTextNumbersOnly.Checked)
            {
                _searchParameters.TextOptions = TextOptions.Numbers;
            }
            else if (radioButtonTextBoth.Checked)
            {
                _searchParameters.TextOptions = TextOptions.Both;
            }
        }

        /// <summary>
        /// Hanlde the allow symbols checked change
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void CheckBoxAllowSymbols_CheckedChanged(object sender, EventArgs e)
        {
            _searchParameters.AllowSymbols = checkBoxAllowSymbols.Checked;
        }

        /// <summary>
        /// Handles the text type changes.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void CheckBoxTextType_CheckedChanged(object sender, EventArgs e)
        {
            // Recomputes the full flags value from all four boxes on any single change, rather
            // than toggling one bit. This keeps _textTypes equal to what the boxes show.
            TextTypes selectType = TextTypes.None;
            if (checkBoxTypeASCII.Checked)
            {
                selectType |= TextTypes.Ascii;
            }

            if (checkBoxType7Bit.Checked)
            {
                selectType |= TextTypes.SevenBit;
            }

            if (checkBoxType7BitReversed.Checked)
            {
                selectType |= TextTypes.SevenBitReversed;
            }

            if (checkBoxTypeUnicode.Checked)
            {
                selectType |= TextTypes.Unicode;
            }

            _textTypes = selectType;
        }

        /// <summary>
        /// Handles the min length change.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void NumericUpDownTextMinLength_ValueChanged(object sender, EventArgs e)
        {
            // The control's Value is a decimal and is truncated to int. The designer sets the
            // limits: this one runs from 1 to 1000, and max length runs from 1 to 999999.
            _searchParameters.MinLength = (int)((NumericUpDown)sender).Value;
        }

        /// <summary>
        /// Handles the maximal length change
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void NumericUpDownTextMaxLength_ValueChanged(object sender, EventArgs e)
        {
            _searchParameters.MaxLength = (int)((NumericUpDown)sender).Value;
        }

        /// <summary>
        /// Handles the maximal upper and lower case char count.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void NumericUpDownTextUpperLower_ValueChanged(object sender, EventArgs e)
        {
            // The designer allows 0 to 1000 here, so 0 is a valid setting.
            _searchParameters.MaxUpperLowerChange = (int)((NumericUpDown)sender).Value;
        }

        /// <summary>
        /// Handels the maximal number-letter char count.
        /// </summary>
        /// <param name="sender">the sneder.</param>
        /// <param name="e">the event arguments</param>
        private void NumericUpDownTextNumberDigit_ValueChanged(object sender, EventArgs e)
        {
            _searchParameters.MaxNumberLetterCharChange = (int)((NumericUpDown)sender).Value;
        }

        /// <summary>
        /// Handles the maximal space char count.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void NumericUpDownCharsPerSpace_ValueChanged(object sender, EventArgs e)
        {
            // The designer sets the range of this control to 1 to 1000.
            _searchParameters.MaxCharsPerSpace = (int)((NumericUpDown)sender).Value;
        }

        /// <summary>
        /// Handles the maximal impropable chars count.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void NumericUpDownImpropableChars_ValueChanged(object sender, EventArgs e)
        {
            _searchParameters.MaxImpropableChars = (int)((NumericUpDown)sender).Value;
        }

        /// <summary>
        /// Handles the minimal word count.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void NumericUpDownMinimumWords_ValueChanged(object sender, EventArgs e)
        {
            _searchParameters.MinWords = (int)((NumericUpDown)sender).Value;
        }

        /// <summary>
        /// Handles the contains words text change.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void TextBoxContainsWords_TextChanged(object sender, EventArgs e)
        {
            // A new set replaces the old one on every edit, so removed words disappear.
            _searchParameters.CustomWords = new HashSet<string>(); 

            // The split is on commas only and empty pieces are dropped, but spaces are kept.
            // Example: "foo,,bar, foo" gives {"foo", "bar", " foo"}, while "foo,foo" gives just
            // {"foo"}.
            string[] words = textBoxContainsWords.Text.Split(
                new char[] { ',' }, 
                StringSplitOptions.RemoveEmptyEntries);

            foreach (string word in words)
            {
                if (!_searchParameters.CustomWords.Contains(word))
                {
                    _searchParameters.CustomWords.Add(word);
                }
            }
        }

        /// <summary>
        /// Handles the impropable chars text change.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void TextBoxImpropableChars_TextChanged(object sender, EventArgs e)
        {
            // Stores the raw text, with each character kept as typed and no splitting.
            _searchParameters.ImpropableCharsList = ((TextBox)sender).Text;
        }

        /// <summary>
        /// Handles the low match result checked change .
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void CheckBoxShowLowMatchResults_CheckedChanged(object sender, EventArgs e)
        {
            _searchParameters.ShowLowMatchResults = checkBoxShowLowMatchResults.Checked;
        }

        /// <summary>
        /// Handles the unique strings checkbox.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void CheckBoxUnique_CheckedChanged(object sender, EventArgs e)
        {
            _searchParameters.Unique = checkBoxUnique.Checked;
        }

        /// <summary>
        /// Handles the abrevation button press.
        /// </summary>
        /// <param name="sender">the sender object.</param>
        /// <param name="e">the event arguments.</param>
        private void ButtonRestoreImpropableChars_Click(object sender, EventArgs e)
        {
            // Writing Text fires TextBoxImpropableChars_TextChanged, which copies this string into
            // ImpropableCharsList. The page's "<" label is wired to this handler in place of a
            // button.
            textBoxImpropableChars.Text = "<>|\\/][{}+-=-*&^%$#@_()':;";
        }

        /// <summary>
        /// Handles the min/max check
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event arguments.</param>
        private void OnMinMaxValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Shared by the min and max length controls, and compares their current Values.
            // Example: min 10 and max 5 fails, while equal values pass.
            if (numericUpDownTextMaxLength.Value < numericUpDownTextMinLength.Value)
            {
                // Raise an error, the minimal length cannot be bigger than the maximal length
                String errorMsg = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsStringsSearchPageMinLength");
                errorProvider1.SetError(numericUpDownTextMinLength, errorMsg);
                // Cancelling the Validating event keeps focus on the control until the lengths are
                // consistent. The error icon always goes on the min-length control.
                e.Cancel = true;
            }
            else
            {
                // Everything is right, clear the error
                errorProvider1.Clear();
            }
        }
       

        #endregion
        #region Properties

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        public override SearchParameters Parameters
        {
            // Returns the live object rather than a copy, so later edits on the page still change
            // what the caller holds.
            get
            {
                return _searchParameters;
            }
        }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        public StringsWindowConfiguration Configuration
        {
            get
            {
                return _configuration;
            }

            set
            {
                // Assigning a configuration reconfigures the visible controls and replaces the
                // parameters with the configuration's own object, if it has one. Assigning null only re-syncs the
                // controls from the current parameters.
                _configuration = value;
                UpdateConfiguration();
            }
        }
        #endregion

        #region Win Forms

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the tooltip and error provider created in
            // InitializeComponent, so disposing it releases both.
            if (disposing && (components != null))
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
            this.radioButtonLettersOnly.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsLettersOnly");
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
            this.radioButtonTextNumbersOnly.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsNumbersOnly");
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
            this.radioButtonTextBoth.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsBoth");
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
            this.checkBoxAllowSymbols.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsAllowSymbols");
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
            this.groupBoxTextOptions.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptions");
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
            this.labelTextMaxLength.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsMaximalLength");
            // 
            // labelTextMinLength
            // 
            this.labelTextMinLength.AutoSize = true;
            this.labelTextMinLength.Location = new System.Drawing.Point(8, 94);
            this.labelTextMinLength.Name = "labelTextMinLength";
            this.labelTextMinLength.Size = new System.Drawing.Size(441, 13);
            this.labelTextMinLength.TabIndex = 5;
            this.labelTextMinLength.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsMinimalLength");
            // 
            // checkBoxShowLowMatchResults
            // 
            this.checkBoxShowLowMatchResults.AutoSize = true;
            this.checkBoxShowLowMatchResults.Location = new System.Drawing.Point(160, 65);
            this.checkBoxShowLowMatchResults.Name = "checkBoxShowLowMatchResults";
            this.checkBoxShowLowMatchResults.Size = new System.Drawing.Size(504, 17);
            this.checkBoxShowLowMatchResults.TabIndex = 4;
            this.checkBoxShowLowMatchResults.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsShowLowMatchResults");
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
            this.checkBoxUnique.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTextOptionsUniqueResults");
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
            this.groupBoxType.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsType");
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
            this.checkBoxTypeASCII.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTypeASCII");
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
            this.checkBoxTypeUnicode.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsTypeUnicode");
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
            this.checkBoxType7Bit.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsType7Bit");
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
            this.checkBoxType7BitReversed.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsType7BitReversed");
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
            this.labelMaxNumberOfUpperLower.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedMaxCaseSwitches");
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
            this.labelMaxNumberOfLetterDigitSymbol.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedMaxLetterDigitSymbolSwitches");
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
            this.groupBoxAdvanced.Text = ResourceService.GetString("GlobalAdvanced");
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
            this.labelContainWords.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedContainsTheFollowingWords");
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
            this.labelSpaceRequiered.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedSpaceRequiredEachXChars");
            // 
            // labelMinimumWords
            // 
            this.labelMinimumWords.AutoSize = true;
            this.labelMinimumWords.Location = new System.Drawing.Point(3, 70);
            this.labelMinimumWords.Name = "labelMinimumWords";
            this.labelMinimumWords.Size = new System.Drawing.Size(437, 13);
            this.labelMinimumWords.TabIndex = 2;
            this.labelMinimumWords.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedMinimumWords");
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
            this.labelMaxAppearence.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchStringsAdvancedMaxCharAppearence");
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

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxTextOptions;
        private RadioButton radioButtonLettersOnly;
        private CheckBox checkBoxAllowSymbols;
        private RadioButton radioButtonTextBoth;
        private RadioButton radioButtonTextNumbersOnly;
        private GroupBox groupBoxType;
        private CheckBox checkBoxType7Bit;
        private CheckBox checkBoxTypeASCII;
        private NumericUpDown numericUpDownTextMinLength;
        private Label labelTextMinLength;
        private NumericUpDown numericUpDownTextMaxLength;
        private Label labelTextMaxLength;
        private ToolTip toolTip;
        private CheckBox checkBoxShowLowMatchResults;
        private TableLayoutPanel tableLayoutPanel;
        private NumericUpDown numericUpDownCharsPerSpace;
        private Label labelMaxNumberOfUpperLower;
        private Label labelSpaceRequiered;
        private TextBox textBoxImpropableChars;
        private Label labelMaxAppearence;
        private Label labelMinimumWords;
        private TextBox textBoxContainsWords;
        private Label labelContainWords;
        private NumericUpDown numericUpDownTextNumberDigit;
        private NumericUpDown numericUpDownImpropableChars;
        private NumericUpDown numericUpDownTextUpperLower;
        private NumericUpDown numericUpDownMinimumWords;
        private Label labelMaxNumberOfLetterDigitSymbol;
        /// <summary>
        /// Marks the min-length control when the lengths are inconsistent. It is bound to this page
        /// through ContainerControl.
        /// </summary>
        private ErrorProvider errorProvider1;
        /// <summary>
        /// A small bordered "&lt;" label whose Click handler fills the characters text box with its
        /// preset string.
        /// </summary>
        private Label label8;
        /// <summary>
        /// A collapsible group holding the advanced options. UpdateUI sets both its visibility and
        /// its collapsed state.
        /// </summary>
        private CollapsibleGroupBoxControl groupBoxAdvanced;
        private CheckBox checkBoxUnique;
        private CheckBox checkBoxType7BitReversed;
        private FlowLayoutPanel flowLayoutPanelType;
        private CheckBox checkBoxTypeUnicode;
        #endregion Win Forms

    }
}
