/*
 * Hosts the options page for a string search in the hex view. Each control's change handler writes
 * straight into one shared StringSearchParameters object, and the four encoding checkboxes are
 * collected separately as TextTypes flags in _textTypes. Assigning Configuration shows or hides
 * controls and, when non-null, swaps in the configuration's own parameters object and pushes its
 * values into the controls. ValidatePage must succeed before the parameters are used for a search.
 * It flushes the words box, rejects an empty encoding set or a non-positive minimum length, and
 * then builds one search provider per selected encoding into SelectedSearchProviders.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Zalvetor.LegacyPlugins.Search.String;
using Common.Resources;
using Presentation.DataDisplay.Hex.HexView;
using Presentation.DataDisplay.Hex.Search;
using Presentation.DataDisplay.Hex.Search.String;
using Presentation.DataDisplay.Hex.Search.String.Providers;
using Services.Configuration;
using Services.Messages;
using System.Collections.Generic;
using System.Text;

namespace Presentation.DataDisplay.Hex.Dialogs
{
    internal partial class StringsSearchPage : SearchPage
    {
        #region Fields

        /// <summary>
        /// Handlers wired by InitializeComponent dereference this object, so it is given an
        /// instance at declaration, before the constructor runs.
        /// </summary>
        private StringSearchParameters _searchParameters = new StringSearchParameters();
        /// <summary>
        /// Null until the Configuration property is assigned. When set, it decides which controls
        /// are visible and supplies the parameters object.
        /// </summary>
        private StringsWindowConfiguration _configuration;
        /// <summary>
        /// The selected encodings as flags, rebuilt from all four type checkboxes on every change.
        /// SetSearchProviders reads it, not the parameters object.
        /// </summary>
        private TextTypes _textTypes;

        #endregion

        #region CTOR

        public StringsSearchPage()
        {
            // Runs first because it creates the controls and wires every handler that later writes
            // into _searchParameters.
            InitializeComponent();

            var hexDataConfiguration = ConfigurationService.GetSection<HexDataViewConfiguration>();

            // Replaces the field's instance, setting only the two colors. The other values are
            // whatever StringSearchParameters starts with, and the controls are not synced to them
            // until Configuration is assigned.
            _searchParameters = new StringSearchParameters {
                TextColor = hexDataConfiguration.HexDataColor,
                BackgroundColor = System.Drawing.Color.Cyan
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// The order matters. UpdateUI sets _textTypes from DefaultTextType before UpdateParameters
        /// ticks the type checkboxes from it.
        /// </summary>
        private void UpdateConfiguration()
        {
            if (_configuration != null)
            {
                // Visibility is applied only for a non-null configuration. With null, the current
                // parameters are still pushed into the controls below.
                UpdateUI(_configuration);

                // From here on, the page edits the configuration's own parameters object, so every
                // control change lands in that object.
                _searchParameters = _configuration.StringSearchParameters;
            }

            UpdateParameters();
        }

        /// <summary>
        /// Only toggles visibility from the configuration flags, except for seeding _textTypes.
        /// Each chained assignment gives a label and its input the same flag.
        /// </summary>
        private void UpdateUI(StringsWindowConfiguration configuration)
        {
            // Text options
            radioButtonLettersOnly.Visible = configuration.LetterOnly;
            radioButtonTextNumbersOnly.Visible = configuration.NumbersOnly;
            radioButtonTextBoth.Visible = configuration.TextBoth;
            checkBoxAllowSymbols.Visible = configuration.AllowSymbols;
            checkBoxUnique.Visible = configuration.UniqueResultsOnly;
            checkBoxShowLowMatchResults.Visible = configuration.LowMatchResults;
            labelTextMinLength.Visible =
                numericUpDownTextMinLength.Visible = configuration.MinimalLength;
            labelTextMaxLength.Visible =
                numericUpDownTextMaxLength.Visible = configuration.MaximalLength;
            groupBoxTextOptions.Visible = configuration.TextOptionsUI;

            // Text type
            _textTypes = configuration.DefaultTextType;
            
            checkBoxTypeASCII.Visible = configuration.ASCII;
            checkBoxType7Bit.Visible = configuration.SevenBIT;
            // Both 7-bit checkboxes share the SevenBIT flag and are shown or hidden together.
            checkBoxType7BitReversed.Visible = configuration.SevenBIT;
            groupBoxType.Visible = configuration.TypeOptionsUI;

            // Advanced 
            labelMaxNumberOfUpperLower.Visible = numericUpDownTextUpperLower.Visible = configuration.MaxNumberOfUpperLower;
            labelMaxNumberOfLetterDigitSymbol.Visible = numericUpDownTextNumberDigit.Visible = configuration.MaxNumberOfLetterDigitSymbol;
            labelMinimumWords.Visible = numericUpDownMinimumWords.Visible = configuration.MinimumWords;
            labelSpaceRequiered.Visible = numericUpDownCharsPerSpace.Visible = configuration.SpaceRequiered;
            labelMaxAppearence.Visible = textBoxImpropableChars.Visible = configuration.MaxAppearence;
            labelContainWords.Visible = textBoxContainsWords.Visible = configuration.ContainWords;
            groupBoxAdvanced.Visible = configuration.AdvancedUI;
            // Applied after Visible, so the advanced box keeps the configured collapsed state
            // whether or not it is shown.
            groupBoxAdvanced.Collapsed = configuration.IsCollapsed;
        }

        /// <summary>
        /// Setting Checked on a box whose state changes raises its handler, which writes the same
        /// value back into _searchParameters.
        /// </summary>
        private void UpdateParameters()
        {
            // Covers a configuration whose StringSearchParameters is null. In that case, the
            // controls keep their current values.
            if (_searchParameters == null)
            {
                return;
            }

            // Set parameters values
            checkBoxAllowSymbols.Checked = _searchParameters.AllowSymbols;

            // Text options
            switch (_searchParameters.TextOptions)
            {
                // A TextOptions value not matched by these cases leaves the radio buttons as they
                // were.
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

            // Min Length 
            numericUpDownTextMinLength.Text = _searchParameters.MinLength.ToString();

            // Max Length
            numericUpDownTextMaxLength.Text = _searchParameters.MaxLength.ToString();

            // Max chars per space
            numericUpDownCharsPerSpace.Text = _searchParameters.MaxCharsPerSpace.ToString();

            // Max number of letter/digit/symbol switches
            numericUpDownTextNumberDigit.Text = _searchParameters.MaxNumberLetterCharChange.ToString();

            // Max number of case switches
            numericUpDownTextUpperLower.Text = _searchParameters.MaxUpperLowerChange.ToString();

            // Max impropable chars
            numericUpDownImpropableChars.Text = _searchParameters.MaxImpropableChars.ToString();

            // Minimum words
            numericUpDownMinimumWords.Text = _searchParameters.MinWords.ToString();

            // Custom words
            textBoxContainsWords.Text = GetTextFromCollection(_searchParameters.CustomWords, ',');

            // Impropable chars
            textBoxImpropableChars.Text = _searchParameters.ImpropableCharsList;

            // Text type
            GetTextTypes();

            // Show low match results
            checkBoxShowLowMatchResults.Checked = _searchParameters.ShowLowMatchResults;

            // The last push from parameters to controls. Afterwards, the handlers keep
            // _searchParameters in step with user edits.
            checkBoxUnique.Checked = _searchParameters.Unique;
        }

        /// <summary>
        /// Validate all configured parameters are sane, 
        /// and create the providers accordingly.
        /// </summary>
        /// <returns>True if all parameters are sane</returns>
        public override bool ValidatePage()
        {
            // Verify that char textbox content is saved
            TextBoxContainsWords_TextChanged(null, null);

            // None means every type checkbox is clear, so no provider could be built. The page
            // stays open with an error.
            if (_textTypes == TextTypes.None)
            {
                MessageService.Show(
                        ResourceService.GetString(
                            "ClientDataDisplayHexDataDisplayDialogsStringsSearchPageErrorTextType"),
                        ResourceService.GetString("GlobalError"),
                        MessageInput.OK,
                        MessageType.Error);

                return false;
            }

            // The min-length control's Minimum is 1, but MinLength can also come from a
            // configuration's parameters object, so it is checked here as well.
            if(_searchParameters.MinLength <= 0)
            {
                MessageService.Show(
                        ResourceService.GetString(
                            "ClientDataDisplayHexDataDisplayDialogsStringsSearchPageMinimalString"),
                        ResourceService.GetString("GlobalError"),
                        MessageInput.OK,
                        MessageType.Error);

                return false;
            }

            // Reached only after both checks pass, so a failed validation leaves
            // SelectedSearchProviders as it was.
            SetSearchProviders();

            return true;
        }

        /// <summary>
        /// Copies _textTypes first because each Checked change fires
        /// CheckBoxTextType_CheckedChanged, which rewrites _textTypes mid-way. For example, with
        /// Ascii|Unicode and all boxes clear, ticking ASCII sets _textTypes to Ascii. Reading the
        /// field again would then leave Unicode unticked.
        /// </summary>
        private void GetTextTypes()
        {
            var textTypes = _textTypes;
            checkBoxTypeASCII.Checked = (textTypes & TextTypes.Ascii) != 0;
            checkBoxType7Bit.Checked = (textTypes & TextTypes.SevenBit) != 0;
            checkBoxType7BitReversed.Checked = (textTypes & TextTypes.SevenBitReversed) != 0;
            checkBoxTypeUnicode.Checked = (textTypes & TextTypes.Unicode) != 0;
        }

        /// <summary>
        /// Builds providers in a fixed order (7-bit, reversed 7-bit, ASCII, Unicode), all sharing
        /// the same parameters object. For example, Ascii|SevenBitReversed gives
        /// [Strings7Bit(reversed), StringsASCIISearch].
        /// </summary>
        private void SetSearchProviders()
        {
            var providers = new List<ISearchProvider>();
            
            if ((_textTypes & TextTypes.SevenBit) != 0)
            {
                // The boolean selects the reversed variant; here it is false for plain 7-bit.
                ISearchProvider sevenBitSearch = new Strings7Bit(_searchParameters, false);
                providers.Add(sevenBitSearch);
            }

            if ((_textTypes & TextTypes.SevenBitReversed) != 0)
            {
                ISearchProvider sevenBitReversedSearch = new Strings7Bit(_searchParameters, true);
                providers.Add(sevenBitReversedSearch);
            }

            if ((_textTypes & TextTypes.Ascii) != 0)
            {
                ISearchProvider asciiSearch = new StringsASCIISearch(_searchParameters);
                providers.Add(asciiSearch);
            }

            if ((_textTypes & TextTypes.Unicode) != 0)
            {
                ISearchProvider unicodeSearch = new StringUnicodeSearch(_searchParameters);
                providers.Add(unicodeSearch);
            }

            // With no flags set, the previous provider array is kept. ValidatePage rejects that
            // case before calling here.
            if (providers.Count > 0)
            {
                _searchParameters.SelectedSearchProviders = providers.ToArray();
            }
        }

        #endregion

        #region Auxiliary

        /// <summary>
        /// Appends every item followed by the separator, then drops the final character. For
        /// example, {"foo","bar"} with ',' builds "foo,bar," and returns "foo,bar". An empty
        /// collection returns "".
        /// </summary>
        public static string GetTextFromCollection(IEnumerable collection, char seperator)
        {
            var builder = new StringBuilder();
            // Add all data from the list to the builder
            foreach (object data in collection)
            {
                builder.Append(data.ToString() + seperator);
            }

            if (builder.Length <= 0)
            {
                return "";
            }

            // Removes the last comma and convert to string
            return builder.ToString(0, builder.Length - 1);
        }
#endregion

        #region Events

        #region Text Options

        /// <summary>
        /// Shared by all three radio buttons, so it reads which one is checked rather than using
        /// sender. If none is checked, TextOptions is left unchanged.
        /// </summary>
        private void RadioButtonTextOptions_CheckedChanged(object sender, EventArgs e)
        {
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

        private void CheckBoxAllowSymbols_CheckedChanged(object sender, EventArgs e)
        {
            _searchParameters.AllowSymbols = checkBoxAllowSymbols.Checked;
        }

        #endregion

        #region Text Type

        /// <summary>
        /// Shared by all four type checkboxes. It recomputes the whole flag set from their current
        /// states instead of toggling only the sender's bit.
        /// </summary>
        private void CheckBoxTextType_CheckedChanged(object sender, EventArgs e)
        {
            var textType = TextTypes.None;
            
            if (checkBoxTypeASCII.Checked)
            {
                textType |= TextTypes.Ascii;
            }

            if (checkBoxType7Bit.Checked)
            {
                textType |= TextTypes.SevenBit;
            }

            if (checkBoxType7BitReversed.Checked)
            {
                textType |= TextTypes.SevenBitReversed;
            }

            if (checkBoxTypeUnicode.Checked)
            {
                textType |= TextTypes.Unicode;
            }

            _textTypes = textType;
        }

        #endregion

        #region Text Lengths

        private void NumericUpDownTextMinLength_ValueChanged(object sender, EventArgs e)
        {
            // The decimal Value is cast to int. The control's range of 1 to 1000 fits.
            _searchParameters.MinLength = (int)((NumericUpDown)sender).Value;
        }

        private void NumericUpDownTextMaxLength_ValueChanged(object sender, EventArgs e)
        {
            // The range of 1 to 999999 fits in int. Max is checked against min only in
            // OnMinMaxValidating, not here.
            _searchParameters.MaxLength = (int)((NumericUpDown)sender).Value;
        }

        #endregion

        #region Advanced

        private void NumericUpDownTextUpperLower_ValueChanged(object sender, EventArgs e)
        {
            // A range of 0 to 1000 is possible, since the control's Minimum is left at its
            // default.
            _searchParameters.MaxUpperLowerChange = (int)((NumericUpDown)sender).Value;
        }

        private void NumericUpDownTextNumberDigit_ValueChanged(object sender, EventArgs e)
        {
            // The same 0 to 1000 range applies here, feeding MaxNumberLetterCharChange.
            _searchParameters.MaxNumberLetterCharChange = (int) ((NumericUpDown) sender).Value;
        }

        private void NumericUpDownCharsPerSpace_ValueChanged(object sender, EventArgs e)
        {
            // This control's Minimum is 1, so MaxCharsPerSpace is never set to 0 from the page.
            _searchParameters.MaxCharsPerSpace = (int)((NumericUpDown)sender).Value;
        }

        private void NumericUpDownImpropableChars_ValueChanged(object sender, EventArgs e)
        {
            // Can be 0. The characters it counts come from the ImpropableCharsList text box.
            _searchParameters.MaxImpropableChars = (int)((NumericUpDown)sender).Value;
        }

        private void NumericUpDownMinimumWords_ValueChanged(object sender, EventArgs e)
        {
            // The control's Minimum is 1, so at least one word is required when set from here.
            _searchParameters.MinWords = (int)((NumericUpDown)sender).Value;
        }

        /// <summary>
        /// ValidatePage also calls this with null arguments so the set reflects the box's final
        /// text. It builds a fresh set each time, so removed words disappear.
        /// </summary>
        private void TextBoxContainsWords_TextChanged(object sender, EventArgs e)
        {
            _searchParameters.CustomWords = new HashSet<string>();

            // Splits on commas only, dropping empty pieces but not trimming spaces. For example,
            // "a,,b, c" gives "a", "b" and " c".
            var userInput = textBoxContainsWords.Text.Split(new []{','},StringSplitOptions.RemoveEmptyEntries);
            
            foreach (var word in userInput)
            {
                // A word typed twice is stored once.
                if (!_searchParameters.CustomWords.Contains(word))
                {
                    _searchParameters.CustomWords.Add(word);
                }
            }
        }

        /// <summary>
        /// Stored as the raw text, with no splitting; each character of the string is part of the
        /// list.
        /// </summary>
        private void TextBoxImpropableChars_TextChanged(object sender, EventArgs e)
        {
            _searchParameters.ImpropableCharsList = textBoxImpropableChars.Text;
        }

        #endregion

        #region Show Low match results

        private void CheckBoxShowLowMatchResults_CheckedChanged(object sender, EventArgs e)
        {
            _searchParameters.ShowLowMatchResults = checkBoxShowLowMatchResults.Checked;
        }

        #endregion

        #region Unique

        private void CheckBoxUnique_CheckedChanged(object sender, EventArgs e)
        {
            _searchParameters.Unique = checkBoxUnique.Checked;
        }
        #endregion

        #region Advanced

        /// <summary>
        /// Wired to the "&lt;" label's Click, not to a button. Setting Text raises TextChanged,
        /// which copies this fixed symbol list into ImpropableCharsList.
        /// </summary>
        private void ButtonRestoreImpropableChars_Click(object sender, EventArgs e)
        {
            textBoxImpropableChars.Text = "<>|\\/][{}+-=-*&^%$#@_()':;";
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Returns the live object that the controls keep editing. Its providers are set only by a
        /// successful ValidatePage.
        /// </summary>
        public override SearchParameters Parameters
        {
            get
            {
                return _searchParameters;
            }
        }

        /// <summary>
        /// Assigning a value applies it at once, including null, which still re-pushes the current
        /// parameters into the controls.
        /// </summary>
        public StringsWindowConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                _configuration = value;
                UpdateConfiguration();
            }
        }

        /// <summary>
        /// Wired to both the min and max length controls. A max below the min cancels validation,
        /// so focus stays put, and the error is always shown on the min control. For example, min
        /// 10 and max 5 fail, while equal values pass.
        /// </summary>
        private void OnMinMaxValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (numericUpDownTextMaxLength.Value < numericUpDownTextMinLength.Value)
            {
                string error = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsStringsSearchPageMinLength");
                errorProvider1.SetError(numericUpDownTextMinLength, error);
                e.Cancel = true;
            }
            else
            {
                // Clears every error on the provider, which here only ever holds the min-length
                // message.
                errorProvider1.Clear();
            }
        }
        #endregion
    }
}
