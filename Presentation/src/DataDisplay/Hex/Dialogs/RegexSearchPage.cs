using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using ActiproSoftware.Text.Searching;
using Zalvetor.LegacyPlugins.Search.String;
using Common.Resources;
using Presentation.DataDisplay.Hex.HexView;
using Presentation.DataDisplay.Hex.Search;
using Presentation.DataDisplay.Hex.Search.Regex;
using Presentation.DataDisplay.Hex.Search.Regex.Providers;
using Services.Configuration;
using Services.Messages;

namespace Presentation.DataDisplay.Hex.Dialogs
{
    /// <summary>
    /// Implements a page for regular expression searching.
    /// </summary>
    internal class RegexSearchPage : SearchPage
    {
        #region Types

        /// <summary>
        /// List view item for regular expression library entries.
        /// </summary>
        private class RegexEntryListViewItem : ListViewItem
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="RegexEntryListViewItem"/> class.
            /// </summary>
            /// <param name="description">Regular expression description.</param>
            /// <param name="regex">Regular expression.</param>
            public RegexEntryListViewItem(string description, string regex) : base(new[] { description, regex })
            {
                // SubItems[0] holds the description and SubItems[1] the regex, matching the column
                // order of the library list view.
                Description = description;
                Regex = regex;
            }

            #endregion

            #region Methods

            /// <summary>
            /// Resets the state of the item.
            /// </summary>
            /// <param name="regex">The regex.</param>
            /// <param name="description">The description.</param>
            public void Reset(string regex, string description)
            {
                // The argument order here is regex first, the reverse of the constructor. The
                // properties feed saving and the sub-items feed the display, so both must change
                // together.
                Regex = regex;
                Description = description;
                SubItems[0].Text = description;
                SubItems[1].Text = regex;
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets the regular expression description.
            /// </summary>
            public string Description { get; private set; }

            /// <summary>
            /// Gets the regular expression.
            /// </summary>
            public string Regex { get; private set; }

            #endregion
        }

        /// <summary>
        /// Represents an item in the maximum result length combo box.
        /// </summary>
        private class MaxLengthItem
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="MaxLengthItem"/> class.
            /// </summary>
            /// <param name="value">The value.</param>
            public MaxLengthItem(int value)
            {
                Value = value;
            }

            #endregion

            #region Methods

            /// <summary>
            /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
            /// </summary>
            /// <returns>
            /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
            /// </returns>
            public override string ToString()
            {
                // Integer division truncates, so a preset shows in whole units only. For example,
                // 15375 / 1024 = 15 gives "15KB", 102400 gives "100KB" and 10485760 gives "10MB".
                // Values under 1024 print as plain numbers.
                if (Value >= 1024)
                {
                    if (Value >= 1024 * 1024)
                    {
                        return (Value / (1024 * 1024)) + "MB";
                    }

                    return (Value / 1024) + "KB";
                }

                return Value.ToString();
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets the value.
            /// </summary>
            public int Value { get; private set; }

            #endregion
        }

        #endregion

        #region Constants and Fields

        /// <summary>
        /// File types filter for dialogs.
        /// </summary>
        private const string FILTER = "Regex library (*.rel)|*.rel;";

        /// <summary>
        /// Maximum allowed length for the result.
        /// </summary>
        private const int MAX_RESULT_LENGTH = 10 * 1024 * 1024;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Text box for regular expression.
        /// </summary>
        private TextBox textBoxRegex;

        /// <summary>
        /// Label for regular expression library.
        /// </summary>
        private Label labelLibrary;

        /// <summary>
        /// Button for showing the regular expressions language.
        /// </summary>
        private Button buttonShowLanguage;

        /// <summary>
        /// Button for adding the current regular expression to the library.
        /// </summary>
        private Button buttonAddToLibrarry;

        /// <summary>
        /// Button for removing selected regular expression from the library.
        /// </summary>
        private Button buttonRemoveFromLibrary;

        /// <summary>
        /// Button for saving regular expression library.
        /// </summary>
        private Button buttonSaveLibrary;
        
        /// <summary>
        /// Button for loading regular expression library.
        /// </summary>
        private Button buttonOpenLibrary;

        /// <summary>
        /// The list view of regular expressions library.
        /// </summary>
        private ListView listViewLibrary;

        /// <summary>
        /// Column header for the regular expression description.
        /// </summary>
        private ColumnHeader columnHeaderDescription;

        /// <summary>
        /// Column header for the regular expression.
        /// </summary>
        private ColumnHeader columnHeaderRegex;

        private Label labelMaxResultLength;
        private readonly RegexSearchParameters _searchParameters;
        private ErrorProvider errorProvider;
        private Button buttonClear;
        private CheckBox checkBoxSingleLine;
        private CheckBox checkBoxIgnoreCase;
        private ComboBox comboBoxMaxResultLength;
        /// <summary>
        /// Set while the page itself changes the max length selection, so the handler this triggers
        /// returns early.
        /// </summary>
        private bool _ownSelectionChange;

        #endregion

        #region Methods

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Form"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void Dispose(bool disposing)
        {
            // components holds the ErrorProvider created in InitializeComponent.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBoxRegex = new System.Windows.Forms.TextBox();
            this.labelLibrary = new System.Windows.Forms.Label();
            this.buttonShowLanguage = new System.Windows.Forms.Button();
            this.listViewLibrary = new System.Windows.Forms.ListView();
            this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderRegex = new System.Windows.Forms.ColumnHeader();
            this.buttonAddToLibrarry = new System.Windows.Forms.Button();
            this.buttonOpenLibrary = new System.Windows.Forms.Button();
            this.buttonSaveLibrary = new System.Windows.Forms.Button();
            this.buttonRemoveFromLibrary = new System.Windows.Forms.Button();
            this.labelMaxResultLength = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.buttonClear = new System.Windows.Forms.Button();
            this.checkBoxIgnoreCase = new System.Windows.Forms.CheckBox();
            this.checkBoxSingleLine = new System.Windows.Forms.CheckBox();
            this.comboBoxMaxResultLength = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxRegex
            // 
            this.textBoxRegex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxRegex.Location = new System.Drawing.Point(14, 16);
            this.textBoxRegex.Multiline = true;
            this.textBoxRegex.Name = "textBoxRegex";
            this.textBoxRegex.Size = new System.Drawing.Size(266, 87);
            this.textBoxRegex.TabIndex = 0;
            this.textBoxRegex.TextChanged += new System.EventHandler(this.OnTextBoxRegex_TextChanged);
            // 
            // labelLibrary
            // 
            this.labelLibrary.Location = new System.Drawing.Point(11, 177);
            this.labelLibrary.Name = "labelLibrary";
            this.labelLibrary.Size = new System.Drawing.Size(136, 13);
            this.labelLibrary.TabIndex = 8;
            this.labelLibrary.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibrary") + ":";
            // 
            // buttonShowLanguage
            // 
            this.buttonShowLanguage.Location = new System.Drawing.Point(285, 16);
            this.buttonShowLanguage.Name = "buttonShowLanguage";
            this.buttonShowLanguage.Size = new System.Drawing.Size(25, 25);
            this.buttonShowLanguage.TabIndex = 9;
            this.buttonShowLanguage.Text = ">";
            this.buttonShowLanguage.UseVisualStyleBackColor = true;
            this.buttonShowLanguage.Click += new System.EventHandler(this.OnButtonShowLanguage_Click);
            // 
            // listViewLibrary
            // 
            this.listViewLibrary.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderDescription,
            this.columnHeaderRegex});
            this.listViewLibrary.FullRowSelect = true;
            this.listViewLibrary.GridLines = true;
            this.listViewLibrary.Location = new System.Drawing.Point(14, 196);
            this.listViewLibrary.Name = "listViewLibrary";
            this.listViewLibrary.Size = new System.Drawing.Size(266, 239);
            this.listViewLibrary.TabIndex = 10;
            this.listViewLibrary.UseCompatibleStateImageBehavior = false;
            this.listViewLibrary.View = System.Windows.Forms.View.Details;
            this.listViewLibrary.SelectedIndexChanged += new System.EventHandler(this.OnListViewLibrary_SelectedIndexChanged);
            this.listViewLibrary.DoubleClick += new System.EventHandler(this.OnListViewLibrary_DoubleClick);
            // 
            // columnHeaderDescription
            // 
            this.columnHeaderDescription.Text = ResourceService.GetString("GlobalDescription");
            this.columnHeaderDescription.Width = 100;
            // 
            // columnHeaderRegex
            // 
            this.columnHeaderRegex.Text = "Regex";
            this.columnHeaderRegex.Width = 162;
            // 
            // buttonAddToLibrarry
            // 
            this.buttonAddToLibrarry.Enabled = false;
            this.buttonAddToLibrarry.Image = global::Presentation.Properties.Resources.Add;
            this.buttonAddToLibrarry.Location = new System.Drawing.Point(285, 47);
            this.buttonAddToLibrarry.Name = "buttonAddToLibrarry";
            this.buttonAddToLibrarry.Size = new System.Drawing.Size(25, 25);
            this.buttonAddToLibrarry.TabIndex = 9;
            this.buttonAddToLibrarry.UseVisualStyleBackColor = true;
            this.buttonAddToLibrarry.Click += new System.EventHandler(this.OnButtonAddToLibrarry_Click);
            // 
            // buttonOpenLibrary
            // 
            this.buttonOpenLibrary.Image = global::Presentation.Properties.Resources.Open;
            this.buttonOpenLibrary.Location = new System.Drawing.Point(285, 196);
            this.buttonOpenLibrary.Name = "buttonOpenLibrary";
            this.buttonOpenLibrary.Size = new System.Drawing.Size(25, 25);
            this.buttonOpenLibrary.TabIndex = 9;
            this.buttonOpenLibrary.UseVisualStyleBackColor = true;
            this.buttonOpenLibrary.Click += new System.EventHandler(this.OnButtonOpenLibrary_Click);
            // 
            // buttonSaveLibrary
            // 
            this.buttonSaveLibrary.Enabled = false;
            this.buttonSaveLibrary.Image = global::Presentation.Properties.Resources.Save;
            this.buttonSaveLibrary.Location = new System.Drawing.Point(285, 227);
            this.buttonSaveLibrary.Name = "buttonSaveLibrary";
            this.buttonSaveLibrary.Size = new System.Drawing.Size(25, 25);
            this.buttonSaveLibrary.TabIndex = 9;
            this.buttonSaveLibrary.UseVisualStyleBackColor = true;
            this.buttonSaveLibrary.Click += new System.EventHandler(this.OnButtonSaveLibrary_Click);
            // 
            // buttonRemoveFromLibrary
            // 
            this.buttonRemoveFromLibrary.Enabled = false;
            this.buttonRemoveFromLibrary.Image = global::Presentation.Properties.Resources.Delete;
            this.buttonRemoveFromLibrary.Location = new System.Drawing.Point(285, 258);
            this.buttonRemoveFromLibrary.Name = "buttonRemoveFromLibrary";
            this.buttonRemoveFromLibrary.Size = new System.Drawing.Size(25, 25);
            this.buttonRemoveFromLibrary.TabIndex = 9;
            this.buttonRemoveFromLibrary.UseVisualStyleBackColor = true;
            this.buttonRemoveFromLibrary.Click += new System.EventHandler(this.OnButtonRemoveFromLibrary_Click);
            // 
            // labelMaxResultLength
            // 
            this.labelMaxResultLength.Location = new System.Drawing.Point(11, 123);
            this.labelMaxResultLength.Name = "labelMaxResultLength";
            this.labelMaxResultLength.Size = new System.Drawing.Size(180, 13);
            this.labelMaxResultLength.TabIndex = 11;
            this.labelMaxResultLength.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexMaxResultLength") + ":";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // buttonClear
            // 
            this.buttonClear.Enabled = false;
            this.buttonClear.Image = global::Presentation.Properties.Resources.Clear;
            this.buttonClear.Location = new System.Drawing.Point(285, 78);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(25, 25);
            this.buttonClear.TabIndex = 9;
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.OnButtonClear);
            // 
            // checkBoxIgnoreCase
            // 
            this.checkBoxIgnoreCase.Location = new System.Drawing.Point(15, 152);
            this.checkBoxIgnoreCase.Name = "checkBoxIgnoreCase";
            this.checkBoxIgnoreCase.Size = new System.Drawing.Size(110, 17);
            this.checkBoxIgnoreCase.TabIndex = 14;
            this.checkBoxIgnoreCase.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexIgnoreCase");
            this.checkBoxIgnoreCase.UseVisualStyleBackColor = true;
            // 
            // checkBoxSingleLine
            // 
            this.checkBoxSingleLine.Checked = true;
            this.checkBoxSingleLine.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSingleLine.Location = new System.Drawing.Point(131, 152);
            this.checkBoxSingleLine.Name = "checkBoxSingleLine";
            this.checkBoxSingleLine.Size = new System.Drawing.Size(148, 17);
            this.checkBoxSingleLine.TabIndex = 14;
            this.checkBoxSingleLine.Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexSingleLine");
            this.checkBoxSingleLine.UseVisualStyleBackColor = true;
            // 
            // comboBoxMaxResultLength
            // 
            this.comboBoxMaxResultLength.FormattingEnabled = true;
            this.comboBoxMaxResultLength.Location = new System.Drawing.Point(200, 120);
            this.comboBoxMaxResultLength.Name = "comboBoxMaxResultLength";
            this.comboBoxMaxResultLength.Size = new System.Drawing.Size(80, 21);
            this.comboBoxMaxResultLength.TabIndex = 15;
            this.comboBoxMaxResultLength.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxMaxResultLength_SelectedIndexChanged);
            this.comboBoxMaxResultLength.DropDown += new System.EventHandler(this.OnComboBoxMaxResultLength_DropDown);
            // 
            // RegexSearchPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxMaxResultLength);
            this.Controls.Add(this.checkBoxSingleLine);
            this.Controls.Add(this.checkBoxIgnoreCase);
            this.Controls.Add(this.labelMaxResultLength);
            this.Controls.Add(this.listViewLibrary);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.buttonAddToLibrarry);
            this.Controls.Add(this.buttonOpenLibrary);
            this.Controls.Add(this.buttonSaveLibrary);
            this.Controls.Add(this.buttonRemoveFromLibrary);
            this.Controls.Add(this.buttonShowLanguage);
            this.Controls.Add(this.labelLibrary);
            this.Controls.Add(this.textBoxRegex);
            this.Name = "RegexSearchPage";
            this.Size = new System.Drawing.Size(320, 450);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
 
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RegexSearchPage"/> class.
        /// </summary>
        public RegexSearchPage()
        {
            // InitializeComponent must run first; the column header texts it sets are then
            // replaced with these localized ones.
            InitializeComponent();
            listViewLibrary.Columns[0].Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryDescription");
            listViewLibrary.Columns[1].Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryExpression");

            comboBoxMaxResultLength.Items.Add(new MaxLengthItem(50));
            comboBoxMaxResultLength.Items.Add(new MaxLengthItem(100));
            comboBoxMaxResultLength.Items.Add(new MaxLengthItem(1024));
            comboBoxMaxResultLength.Items.Add(new MaxLengthItem(15375));
            comboBoxMaxResultLength.Items.Add(new MaxLengthItem(1024 * 100));
            comboBoxMaxResultLength.Items.Add(new MaxLengthItem(1024 * 1024));
            comboBoxMaxResultLength.Items.Add(new MaxLengthItem(MAX_RESULT_LENGTH));
            // Setting the index raises SelectedIndexChanged, so the 50 preset is swapped for a
            // plain int at once and the box reads "50" from the start.
            comboBoxMaxResultLength.SelectedIndex = 0;

            HexDataViewConfiguration config = ConfigurationService.GetSection<HexDataViewConfiguration>();
            // The parameters object is created once and reused; ValidatePage overwrites its fields
            // on each successful validation.
            _searchParameters = new RegexSearchParameters
            {
                TextColor = config.HexDataColor,
                BackgroundColor = System.Drawing.Color.Lime
            };
            RegexLibraryConfiguration libraryConfig = ConfigurationService.GetSection<RegexLibraryConfiguration>();
            // A missing library file is skipped without a message. A file that exists but fails to
            // load is reported, and the page still opens.
            if (File.Exists(libraryConfig.LibraryFile))
            {
                try
                {
                    LoadLibrary(libraryConfig.LibraryFile);
                }
                catch (Exception ex)
                {
                    MessageService.Show(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryErrorFailedToLoadFile", libraryConfig.LibraryFile, ex.Message), ResourceService.GetString("GlobalError"), MessageInput.OK, MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Loades a regex library file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <exception cref="ArgumentException">Missing library file or permission.</exception>
        private void LoadLibrary(string file)
        {
            RegexSerialization.RegexLibrary library;
            // The whole file is deserialized before the list is cleared. A read or parse error
            // therefore throws with the current library left as it was.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(RegexSerialization.RegexLibrary));
            using (TextReader textReader = new StreamReader(file))
            {
                library = (RegexSerialization.RegexLibrary)xmlSerializer.Deserialize(textReader);
            }

            listViewLibrary.Items.Clear();
            foreach (RegexSerialization.RegexEntry entry in library.Entries)
            {
                RegexEntryListViewItem listItem = new RegexEntryListViewItem(entry.Description, entry.Regex);
                listViewLibrary.Items.Add(listItem);
            }

            // Remove and Save are enabled only when the file held at least one entry.
            if (listViewLibrary.Items.Count > 0)
            {
                buttonRemoveFromLibrary.Enabled = true;
                buttonSaveLibrary.Enabled = true;
            }
        }

        /// <summary>
        /// Displays the regular expression language menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonShowLanguage_Click(object sender, EventArgs e)
        {
            ContextMenu menu = new ContextMenu
            {
                MenuItems =
                {
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextAnyCharacter"), (o, ea) => textBoxRegex.SelectedText = "."),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextZeroOrMore"), (o, ea) => textBoxRegex.SelectedText = "*"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextOneOrMore"), (o, ea) => textBoxRegex.SelectedText = "+"),
                    new MenuItem("-"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextBeginningOfLine"), (o, ea) => textBoxRegex.SelectedText = "^"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextEndOfLine"), (o, ea) => textBoxRegex.SelectedText = "$"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextWordBoundary"), (o, ea) => textBoxRegex.SelectedText = @"\b"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextWhitespace"), (o, ea) => textBoxRegex.SelectedText = @"\s"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextLineBreak"), (o, ea) => textBoxRegex.SelectedText = @"\n"),
                    new MenuItem("-"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextAnyCharacterInSet"), (o, ea) => textBoxRegex.SelectedText = @"[ ]"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextAnyCharacterNotInSet"), (o, ea) => textBoxRegex.SelectedText = @"[^ ]"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextOr"), (o, ea) => textBoxRegex.SelectedText = "|"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextEscape"), (o, ea) => textBoxRegex.SelectedText = @"\"),
                    new MenuItem(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextGroup"), (o, ea) => textBoxRegex.SelectedText = "( )")
                }
            };
            // The menu opens at the top-right corner of the button. Each item writes over the
            // current selection in the text box, or inserts at the caret when nothing is selected.
            menu.Show(buttonShowLanguage, new System.Drawing.Point(buttonShowLanguage.ClientRectangle.Right, buttonShowLanguage.ClientRectangle.Top));
        }

        /// <summary>
        /// Adds current regular expression to the library.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonAddToLibrarry_Click(object sender, EventArgs e)
        {
            using (RegexDescriptionWindow window = new RegexDescriptionWindow())
            {
                if (window.ShowDialog() == DialogResult.OK)
                {
                    // The text box content is stored as typed, without checking that it parses,
                    // and the same entry can be added more than once.
                    RegexEntryListViewItem newEntry = new RegexEntryListViewItem(window.RegexDescription, textBoxRegex.Text);
                    listViewLibrary.Items.Add(newEntry);
                    buttonSaveLibrary.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Clears the regular expression.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonClear(object sender, EventArgs e)
        {
            // Emptying the text raises TextChanged, which disables Add and Clear. Focus goes back
            // to the text box because the Clear button has just been disabled.
            textBoxRegex.Text = string.Empty;
            textBoxRegex.Focus();
        }

        /// <summary>
        /// Opens a regular expression library.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonOpenLibrary_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = FILTER;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The path goes into configuration only after a successful load, so a file
                        // that fails is not the one loaded when the page is next created.
                        LoadLibrary(dialog.FileName);
                        RegexLibraryConfiguration libraryConfig = ConfigurationService.GetSection<RegexLibraryConfiguration>();
                        libraryConfig.LibraryFile = dialog.FileName;
                    }
                    catch(Exception ex)
                    {
                        MessageService.Show(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryFailedToLoadFile", dialog.FileName, ex.Message), ResourceService.GetString("GlobalError"), MessageInput.OK, MessageType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the current regular expression library to a file.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonSaveLibrary_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = FILTER;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    RegexSerialization.RegexLibrary library = new RegexSerialization.RegexLibrary();
                    // Every item added to the list is a RegexEntryListViewItem, which this cast
                    // relies on. Entries are written in list order.
                    foreach (RegexEntryListViewItem listItem in listViewLibrary.Items)
                    {
                        RegexSerialization.RegexEntry newEntry = new RegexSerialization.RegexEntry
                        {
                            Description = listItem.Description,
                            Regex = listItem.Regex
                        };
                        library.Entries.Add(newEntry);
                    }

                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(RegexSerialization.RegexLibrary));
                    using (TextWriter textWriter = new StreamWriter(dialog.FileName))
                    {
                        xmlSerializer.Serialize(textWriter, library); 
                    }

                    // This file becomes the one the constructor loads when the page is next
                    // created.
                    RegexLibraryConfiguration libraryConfig = ConfigurationService.GetSection<RegexLibraryConfiguration>();
                    libraryConfig.LibraryFile = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Removes selected entry from the regular expression library.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnButtonRemoveFromLibrary_Click(object sender, EventArgs e)
        {
            // Only the first selected item is removed, and only after the user answers Yes.
            if ((listViewLibrary.SelectedItems.Count > 0) &&
                (MessageService.Show(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryRemoveRegularExpression"), ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryRemoveRegularExpressionTitle"), MessageInput.YesNo, MessageType.Question, MessageInput.No) == MessageResponse.Yes))
            {
                listViewLibrary.Items.Remove(listViewLibrary.SelectedItems[0]);
            }
        }

        /// <summary>
        /// Validates the search page.
        /// </summary>
        /// <returns>True if the search page is valid, false otherwise.</returns>
        public override bool ValidatePage()
        {
            //Validate regular expression
            if (textBoxRegex.Text.Length == 0)
            {
                // Each check sets its error and returns before the parameters are touched, so a
                // failed validation leaves the previous search parameters in place.
                errorProvider.SetError(textBoxRegex, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryMissingRegex"));
                return false;
            }

            try
            {
                // This is built only to see whether the pattern parses; the instance is discarded
                // and the exception message is shown to the user.
                new Regex(textBoxRegex.Text);
            }
            catch (Exception ex)
            {
                errorProvider.SetError(textBoxRegex, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryInvalidRegex", ex.Message));
                return false;
            }

            //Validate max result length
            int maxLength;
            // The text must parse as digits, which is why the selection handler swaps presets for
            // plain ints: a preset's text such as "1KB" would fail here. The accepted range is 1
            // to MAX_RESULT_LENGTH, which is 10485760.
            if (!int.TryParse(comboBoxMaxResultLength.Text, out maxLength) || (maxLength <= 0))
            {
                errorProvider.SetError(comboBoxMaxResultLength, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryInvalidMaxResultLength"));
                return false;
            }

            if (maxLength > MAX_RESULT_LENGTH)
            {
                errorProvider.SetError(comboBoxMaxResultLength, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryBigMaxResultLength", MAX_RESULT_LENGTH));
                return false;
            }

            // These fields must be set before the provider below, which is built from them.
            _searchParameters.RegexString = textBoxRegex.Text;
            _searchParameters.MaxResultLength = maxLength;
            _searchParameters.IgnoreCase = checkBoxIgnoreCase.Checked;
            _searchParameters.SingleLine = checkBoxSingleLine.Checked;
            _searchParameters.SelectedSearchProviders = new ISearchProvider[] { new RegexSearchProvider(_searchParameters.RegexString, _searchParameters.MaxResultLength, _searchParameters.IgnoreCase, _searchParameters.SingleLine) };
            // Errors from earlier failed attempts are cleared only once every check has passed.
            errorProvider.Clear();
            
            return true;
        }

        /// <summary>
        /// Updates the page state when the regular expression has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnTextBoxRegex_TextChanged(object sender, EventArgs e)
        {
            // Both buttons need text to act on.
            buttonAddToLibrarry.Enabled = textBoxRegex.Text.Length > 0;
            buttonClear.Enabled = textBoxRegex.Text.Length > 0;
        }

        /// <summary>
        /// Update the page state when a new item has been selected from the regular expression library.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnListViewLibrary_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool enableRemove = listViewLibrary.SelectedItems.Count > 0;
            buttonRemoveFromLibrary.Enabled = enableRemove;
            if (enableRemove)
            {
                RegexEntryListViewItem selectedEntry = (RegexEntryListViewItem)listViewLibrary.SelectedItems[0];
                // Loading an entry replaces the pattern, which raises TextChanged and so enables
                // Add and Clear.
                textBoxRegex.Text = selectedEntry.Regex;
            }
            // Save follows whether any entries remain, whatever the selection.
            buttonSaveLibrary.Enabled = listViewLibrary.Items.Count > 0;
        }

        /// <summary>
        /// Updates the current regular expression description.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnListViewLibrary_DoubleClick(object sender, EventArgs e)
        {
            if (listViewLibrary.SelectedItems.Count > 0)
            {
                RegexEntryListViewItem selectedEntry = (RegexEntryListViewItem)listViewLibrary.SelectedItems[0];
                using (RegexDescriptionWindow window = new RegexDescriptionWindow(selectedEntry.Description))
                {
                    if (window.ShowDialog() == DialogResult.OK)
                    {
                        // Only the description changes; the regex passed back is the entry's own.
                        selectedEntry.Reset(selectedEntry.Regex, window.RegexDescription);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the user entered items and allows the user to enter its own value.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnComboBoxMaxResultLength_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This ignores the event raised by the handler's own SelectedIndex assignment below.
            // Without the flag, the re-entry would remove the int item that was just selected.
            if (_ownSelectionChange)
            {
                return;
            }

            //First remove the previously user entered items from the list
            RemoveUserEnteredValues();

            //Then add the user entered value and display it in the combo box.
            MaxLengthItem maxLengthItem = comboBoxMaxResultLength.SelectedItem as MaxLengthItem;
            // A preset was picked, so add its raw value as a plain int and select that. The box
            // then shows the number, such as "1048576" rather than "1MB", which ValidatePage can
            // parse. Nothing is added when the selection is not a preset.
            if (maxLengthItem != null)
            {
                int newIndex = comboBoxMaxResultLength.Items.Add(maxLengthItem.Value);
                _ownSelectionChange = true;
                comboBoxMaxResultLength.SelectedIndex = newIndex;
                _ownSelectionChange = false;
            }
        }

        /// <summary>
        /// Removes the user entered items from the max result length when combo box is about to deployed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnComboBoxMaxResultLength_DropDown(object sender, EventArgs e)
        {
            //Remove the user entered values so the combo box always looks clean.
            RemoveUserEnteredValues();
        }

        /// <summary>
        /// Removes the user entered values from max result length combo box.
        /// </summary>
        private void RemoveUserEnteredValues()
        {
            // Presets are MaxLengthItem; anything else is a plain int added by the selection
            // handler. This also runs on drop-down, so the open list shows only presets.
            for (int i = 0; i < comboBoxMaxResultLength.Items.Count; i++)
            {
                if (!(comboBoxMaxResultLength.Items[i] is MaxLengthItem))
                {
                    comboBoxMaxResultLength.Items.RemoveAt(i);
                    // RemoveAt shifts the later items down by one, so the index steps back to test
                    // the item that moved into this slot. Without this, two adjacent plain ints
                    // would leave one behind.
                    i--;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the search parameters that are associated with this page.
        /// </summary>
        /// <value>The search parameters which are associated with this page.</value>
        public override SearchParameters Parameters
        {
            get 
            {
                // This is always the same instance, so callers holding it see what the last
                // successful ValidatePage wrote.
                return _searchParameters;
            }
        }

        #endregion
    }
}
