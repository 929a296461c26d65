/*
 * Provides a hex-view search page that turns a regular expression, two option check boxes and a
 * maximum result length into search parameters with one RegexSearchProvider. It also manages a
 * library of description and expression pairs in a list view. The library is read from and written
 * to XML files, and the last path used is stored in configuration so the constructor can reload
 * it. ValidatePage has to run before Parameters is read, because it is the only code that copies
 * the input into the shared _searchParameters object. The max-length combo box holds preset
 * MaxLengthItem entries, and when a preset is chosen a plain int copy is added and selected so the
 * box text is a number that int.TryParse accepts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Zalvetor.LegacyPlugins.Search.String;
using Common.Resources;
using Services.Configuration;
using Services.Messages;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.DataDisplay.Hex.Search;
using WPFComponents.DataDisplay.Hex.Search.Regex;
using WPFComponents.DataDisplay.Hex.Search.Regex.Providers;

namespace WPFComponents.DataDisplay.Hex.Dialogs
{
	internal class RegexSearchPage : SearchPage
	{
		#region Const

		/// <summary>
		/// The file dialog filter in "label|pattern" form, shared by the open and save dialogs so
		/// both default to the same extension.
		/// </summary>
		private const string FILTER = 
			"Regex library (*.rel)|*.rel;";
		/// <summary>
		/// Upper bound accepted by ValidatePage and the largest preset: 10485760 is 10 * 1048576,
		/// which MaxLengthItem shows as "10MB".
		/// </summary>
		private const int MAX_RESULT_LENGTH = 10485760;

		#endregion

		#region Fields

		/// <summary>
		/// Created once in the constructor and handed out by Parameters, so callers see whatever
		/// the last successful ValidatePage wrote into it.
		/// </summary>
		private readonly RegexSearchParameters _searchParameters;
		/// <summary>
		/// Set while the combo box handler changes SelectedIndex itself, so the nested
		/// SelectedIndexChanged call returns at once instead of adding another int item.
		/// </summary>
		private bool _ownSelectionChange;

		#endregion

		#region Controls Region

		/// <summary>
		/// The list view item keeps the raw description and expression next to the two displayed
		/// sub-items, so saving and selection read the properties rather than the cell text.
		/// </summary>
		private class RegexEntryListViewItem : ListViewItem
		{
			public RegexEntryListViewItem(string description, string regex) :
				base(new[] { description, regex })
			{
				Description = description;
				Regex = regex;
			}

			/// <summary>
			/// The arguments run regex first and description second, the opposite order to the
			/// constructor. Both the properties and the cells are updated.
			/// </summary>
			public void Reset(string regex, string description)
			{
				Regex = regex;
				Description = description;
				SubItems[0].Text = description;
				SubItems[1].Text = regex;
			}

			public string Description { get; private set; }
			public string Regex { get; private set; }
		}

		/// <summary>
		/// Preset entry for the max-length combo box, shown in a short form.
		/// </summary>
		private class MaxLengthItem
		{
			public MaxLengthItem(int value)
			{
				Value = value;
			}

			/// <summary>
			/// Uses integer division, so the result is truncated. For example, 1024 gives "1KB",
			/// 15375 gives 15375/1024 = "15KB", 102400 gives "100KB", 1048576 gives "1MB", and 50
			/// stays "50".
			/// </summary>
			public override string ToString()
			{
				if (Value >= 1024)
				{
					if (Value >= 1048576)
					{
						return (Value / 1048576)+"MB";
					}

					return (Value / 1024) + "KB";
				}

				return Value.ToString();
			}

			public int Value { get; private set; }
		}

		#endregion

		#region Ctor

		public RegexSearchPage() 
		{
			InitializeComponent();

			// Column titles
			listViewLibrary.Columns[0].Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryDescription");
			listViewLibrary.Columns[1].Text = ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryExpression");

			// The presets are added in ascending order, ending at MAX_RESULT_LENGTH.
			comboBoxMaxResultLength.Items.Add(new MaxLengthItem(50));
			comboBoxMaxResultLength.Items.Add(new MaxLengthItem(100));
			comboBoxMaxResultLength.Items.Add(new MaxLengthItem(1024));
			comboBoxMaxResultLength.Items.Add(new MaxLengthItem(15375));
			comboBoxMaxResultLength.Items.Add(new MaxLengthItem(102400));
			comboBoxMaxResultLength.Items.Add(new MaxLengthItem(1048576));
			comboBoxMaxResultLength.Items.Add(new MaxLengthItem(MAX_RESULT_LENGTH));
            // The events are already wired by InitializeComponent, so this fires the selection
            // handler, which appends the int 50 and selects it. The box text then starts as "50".
            comboBoxMaxResultLength.SelectedIndex = 0;

			var config = ConfigurationService.GetSection<HexDataViewConfiguration>();
			// The match text keeps the hex view's data color, and the match background is lime.
			_searchParameters = new RegexSearchParameters
            {
                TextColor = config.HexDataColor,
                BackgroundColor = Color.Lime
            };

			// Load last regex library
			RegexLibraryConfiguration libConfig = ConfigurationService.GetSection<RegexLibraryConfiguration>();
			// A failed load is only reported to the user. The page is still built, with an empty
			// library.
			if (File.Exists(libConfig.LibraryFile))
			{
				try 
				{
					LoadLibrary(libConfig.LibraryFile);
				}
				catch (Exception e) 
				{
					MessageService.Show(
                        ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryErrorFailedToLoadFile", libConfig.LibraryFile, e.Message),
                        ResourceService.GetString("GlobalError"), MessageInput.OK, MessageType.Error);
				}
			}
            
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Deserializes the XML file and replaces the list view contents with its entries. DTD
		/// processing is prohibited and no resolver is set, so only the file's own content is read.
		/// Any read or parse exception reaches the caller before the list is cleared, which leaves
		/// the current library shown.
		/// </summary>
		private void LoadLibrary(string file)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(RegexSerialization.RegexLibrary));
			RegexSerialization.RegexLibrary library;
			using (TextReader textReader = new StreamReader(file))
			using (XmlReader xmlReader = XmlReader.Create(textReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
			{
				library = (RegexSerialization.RegexLibrary)xmlSerializer.Deserialize(xmlReader);
			}

			listViewLibrary.Items.Clear();

			foreach (RegexSerialization.RegexEntry entry in library.Entries)
			{
				RegexEntryListViewItem item = new RegexEntryListViewItem(entry.Description, entry.Regex);
				listViewLibrary.Items.Add(item);
			}

			// An empty library leaves both buttons in their previous state.
			if (listViewLibrary.Items.Count > 0)
			{
				buttonRemoveFromLibrary.Enabled = buttonSaveLibrary.Enabled = true;
			}
		}

		#endregion Private Methods

		#region Events Handlers

		private void OnButtonShowLanguage_Click(object sender, EventArgs e)
		{
			// Each item replaces the current text box selection with its token, or inserts the
			// token at the caret when nothing is selected. The WinForms "-" caption makes a
			// separator.
			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextAnyCharacter"),
					delegate
					{
						textBoxRegex.SelectedText = ".";
					})
				);
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextZeroOrMore"),
					delegate
					{
						textBoxRegex.SelectedText = "*";
					})
				);
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextOneOrMore"),
					delegate
					{
						textBoxRegex.SelectedText = "+";
					})
				);
			menu.MenuItems.Add(new MenuItem("-"));
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextBeginningOfLine"),
					delegate
					{
						textBoxRegex.SelectedText = "^";
					})
				);
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextEndOfLine"),
					delegate
					{
						textBoxRegex.SelectedText = "$";
					})
				);
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextWordBoundary"),
					delegate
					{
						textBoxRegex.SelectedText = "\\b";
					})
				);
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextWhitespace"),
					delegate
					{
						textBoxRegex.SelectedText = "\\s";
					})
				);
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextLineBreak"),
					delegate
					{
						textBoxRegex.SelectedText = "\\n";
					})
				);
			menu.MenuItems.Add(new MenuItem("-"));
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextAnyCharacterInSet"),
					delegate
					{
						textBoxRegex.SelectedText = "[ ]";
					})
				);
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextAnyCharacterNotInSet"),
					delegate
					{
						textBoxRegex.SelectedText = "[^ ]";
					})
				);
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextOr"),
					delegate
					{
						textBoxRegex.SelectedText = "|";
					})
				);
			menu.MenuItems.Add(
				new MenuItem(
					ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextEscape"),
					delegate
					{
						textBoxRegex.SelectedText = "\\";
					})
				);
			menu.MenuItems.Add(new MenuItem(
				ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexContextGroup"),
				delegate
				{
					textBoxRegex.SelectedText = "( )";
				})
			);
												
			// Opens the menu at the button's top-right corner.
			menu.Show(
				buttonShowLanguage, 
				new Point(
					buttonShowLanguage.ClientRectangle.Right,
					buttonShowLanguage.ClientRectangle.Top)
				);
		}

		/// <summary>
		/// Stores the current text box expression under a description entered in a modal window.
		/// The button is enabled only while the text box is non-empty.
		/// </summary>
		private void OnButtonAddToLibrarry_Click(object sender, EventArgs e)
		{
			using (RegexDescriptionWindow descriptionWindow = new RegexDescriptionWindow())
			{
				if (descriptionWindow.ShowDialog() == DialogResult.OK)
				{
					RegexEntryListViewItem item = new RegexEntryListViewItem(
						descriptionWindow.RegexDescription, textBoxRegex.Text);

					listViewLibrary.Items.Add(item);

					buttonSaveLibrary.Enabled = true;
				}
			}
		}

		private void OnButtonClear(object sender, EventArgs e)
		{
			textBoxRegex.Text = string.Empty;
			textBoxRegex.Focus();
		}

		/// <summary>
		/// LoadLibrary runs first, so the remembered library path changes only when the new file
		/// loaded without an exception.
		/// </summary>
		private void OnButtonOpenLibrary_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog fileDialog = new OpenFileDialog()
			{
				Filter = FILTER
			})
			{
				if (fileDialog.ShowDialog() == DialogResult.OK)
				{
					try
					{
						LoadLibrary(fileDialog.FileName);
						RegexLibraryConfiguration config = ConfigurationService.GetSection<RegexLibraryConfiguration>();
						config.LibraryFile = fileDialog.FileName;
					}
					catch (Exception exception)
					{
						MessageService.Show(
                            ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryFailedToLoadFile", fileDialog.FileName, exception.Message),
                            ResourceService.GetString("GlobalError"), MessageInput.OK, MessageType.Error);
					}
				}
			}
		}

		/// <summary>
		/// Writes every list item, in list order, as a library entry. The cast in the loop holds
		/// because the list is filled only with RegexEntryListViewItem instances. The configured
		/// path is updated only after a write without errors, and any failure is shown as the raw
		/// exception message.
		/// </summary>
		private void OnButtonSaveLibrary_Click(object sender, EventArgs e)
		{
			using (SaveFileDialog fileDialog = new SaveFileDialog()
			{
				Filter = FILTER
			})
			{
				if (fileDialog.ShowDialog() == DialogResult.OK)
				{
					RegexSerialization.RegexLibrary library = new RegexSerialization.RegexLibrary();
					foreach (RegexEntryListViewItem item in listViewLibrary.Items)
					{
						RegexSerialization.RegexEntry entry = new RegexSerialization.RegexEntry()
						{
							Description = item.Description,
							Regex = item.Regex
						};
						library.Entries.Add(entry);
					}
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(RegexSerialization.RegexLibrary));
					try
					{
						using (TextWriter tw = new StreamWriter(fileDialog.FileName))
						{
							xmlSerializer.Serialize(tw, library);
						}
						RegexLibraryConfiguration config = ConfigurationService.GetSection<RegexLibraryConfiguration>();
						config.LibraryFile = fileDialog.FileName;
					}
					catch (Exception exception)
					{
						MessageService.Show(exception.Message,
                            ResourceService.GetString("GlobalError"), MessageInput.OK, MessageType.Error);
					}
				}
			}
		}

		/// <summary>
		/// Removes only the first selected item, and only after the user confirms. The question
		/// dialog defaults to No.
		/// </summary>
		private void OnButtonRemoveFromLibrary_Click(object sender, EventArgs e)
		{
			if ((listViewLibrary.SelectedItems.Count > 0) &&
				(MessageService.Show(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryRemoveRegularExpression"), 
                ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryRemoveRegularExpressionTitle"), 
                MessageInput.Yes | MessageInput.No, MessageType.Question, MessageInput.No) == MessageResponse.Yes))
			{
				listViewLibrary.Items.Remove(listViewLibrary.SelectedItems[0]);
			}
		}

		#endregion

		#region Overrides of SearchPage

		/// <summary>
		/// This method validates the user entered data,
		/// and must be implemented by any inherited
		/// class.
		/// </summary>
		public override bool ValidatePage()
		{
			// The checks run in this order: empty text, regex syntax, then max length. Each
			// failure sets an error on its control and returns false early, so _searchParameters
			// keeps its earlier values.
			if (textBoxRegex.Text.Length == 0)
			{
                errorProvider.SetError(textBoxRegex, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryMissingRegex"));
				return false;
			}

			try
			{
				// The expression is compiled with default options only to check its syntax. The
				// ignore-case and single-line options are not applied in this test.
				new Regex(textBoxRegex.Text);
			}
			catch (Exception e)
			{
				errorProvider.SetError(textBoxRegex, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryInvalidRegex", e.Message));
				return false;
			}

		    int maxResultLength;
			// The check reads the combo box text, which is either a typed value or the int copy of
			// a selected preset. A text such as "1KB" would fail to parse. Zero and negative
			// values are rejected here, and values above MAX_RESULT_LENGTH in the next branch.
			if (!int.TryParse(comboBoxMaxResultLength.Text, out maxResultLength) || 
                maxResultLength <= 0)
			{
				errorProvider.SetError(comboBoxMaxResultLength, 
                    ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryInvalidMaxResultLength"));
				return false;
			}
			else if (maxResultLength > MAX_RESULT_LENGTH)
			{
				errorProvider.SetError(comboBoxMaxResultLength, 
                    ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchRegexLibraryBigMaxResultLength", MAX_RESULT_LENGTH));
				return false;
			}

			_searchParameters.RegexString = textBoxRegex.Text;
			_searchParameters.MaxResultLength = maxResultLength;
			_searchParameters.IgnoreCase = checkBoxIgnoreCase.Checked;
            _searchParameters.SingleLine = checkBoxSingleLine.Checked;
            // A new provider is built on each successful validation from the values just stored,
            // so it always matches the current parameters.
            _searchParameters.SelectedSearchProviders = new ISearchProvider[]
            {
                new RegexSearchProvider(
                    _searchParameters.RegexString, 
                    _searchParameters.MaxResultLength,
                    _searchParameters.IgnoreCase,
                    _searchParameters.SingleLine)
            };

			// Clears any earlier errors, but only once every check has passed.
			errorProvider.Clear();

			return true;
		}

		public override SearchParameters Parameters
		{
			get
			{
				return _searchParameters;
			}
		}

		#endregion


		#region Events Handlers

		/// <summary>
		/// Keeps the add and clear buttons disabled while the text box is empty.
		/// </summary>
		private void OnTextBoxRegex_TextChanged(object sender, EventArgs e)
		{
			buttonAddToLibrarry.Enabled = (textBoxRegex.Text.Length > 0);
            buttonClear.Enabled = (textBoxRegex.Text.Length > 0);
		}

		/// <summary>
		/// Selecting an entry copies its expression into the text box. That raises TextChanged,
		/// which enables the add and clear buttons. The save button follows the item count, so it
		/// turns off after the last entry is removed.
		/// </summary>
		private void OnListViewLibrary_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool selected = (listViewLibrary.SelectedItems.Count > 0);
			buttonRemoveFromLibrary.Enabled = selected;
			if (selected)
			{
				RegexEntryListViewItem item = (RegexEntryListViewItem)listViewLibrary.SelectedItems[0];
				textBoxRegex.Text = item.Regex;
			}
			buttonSaveLibrary.Enabled = listViewLibrary.Items.Count > 0;
		}

		/// <summary>
		/// Edits only the description. The expression of the entry is passed back unchanged.
		/// </summary>
		private void OnListViewLibrary_DoubleClick(object sender, EventArgs e)
		{
			if (listViewLibrary.SelectedItems.Count > 0)
			{
				RegexEntryListViewItem item = (RegexEntryListViewItem)listViewLibrary.SelectedItems[0];
				using (RegexDescriptionWindow descriptionWindow = new RegexDescriptionWindow(item.Description))
				{
					if (descriptionWindow.ShowDialog() == DialogResult.OK)
					{
						item.Reset(item.Regex, descriptionWindow.RegexDescription);
					}
				}
			}
		}

		/// <summary>
		/// On every user selection, earlier int copies are removed before a new one is appended.
		/// Items.Add returns the new index. For example, choosing the "1KB" preset adds 1024 and
		/// selects it, so the text reads "1024".
		/// </summary>
		private void OnComboBoxMaxResultLength_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ownSelectionChange)
			{
				return;
			}
			
			RemoveUserEnteredValues();
			
			MaxLengthItem item = (comboBoxMaxResultLength.SelectedItem as MaxLengthItem);
			if (item != null)
			{
				int length = comboBoxMaxResultLength.Items.Add(item.Value);

			    _ownSelectionChange = true;
				comboBoxMaxResultLength.SelectedIndex = length;
			    _ownSelectionChange = false;
			}
		}

		/// <summary>
		/// Removes the int copies before the list opens, so the drop-down shows only the presets.
		/// </summary>
		private void OnComboBoxMaxResultLength_DropDown(object sender, EventArgs e)
		{
			RemoveUserEnteredValues();
		}
		
		/// <summary>
		/// Removes every item that is not a MaxLengthItem, meaning the int copies added on
		/// selection. The index steps back after each removal so the item that shifts into that
		/// slot is also checked.
		/// </summary>
		private void RemoveUserEnteredValues()
		{
			for (int i = 0; i < comboBoxMaxResultLength.Items.Count; ++i)
			{
				if (!(comboBoxMaxResultLength.Items[i] is MaxLengthItem))
				{
					comboBoxMaxResultLength.Items.RemoveAt(i);
					--i;
				}
			}
		}
		
		#endregion

		#region Dispose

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

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		private TextBox textBoxRegex;
		private Label labelLibrary;
		private Button buttonShowLanguage;
		private Button buttonAddToLibrarry;
		private Button buttonRemoveFromLibrary;
		private Button buttonSaveLibrary;
		private Button buttonOpenLibrary;
		private ListView listViewLibrary;
		private ColumnHeader columnHeaderDescription;
		private ColumnHeader columnHeaderRegex;
		private Label labelMaxResultLength;
		private ErrorProvider errorProvider;
		private Button buttonClear;
		private CheckBox checkBoxSingleLine;
		private CheckBox checkBoxIgnoreCase;
		/// <summary>
		/// DropDownStyle is left at its default, so the box accepts typed values as well as
		/// presets.
		/// </summary>
		private ComboBox comboBoxMaxResultLength;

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
			this.buttonAddToLibrarry.Image = global::WPFComponents.Properties.Resources.Add;
			this.buttonAddToLibrarry.Location = new System.Drawing.Point(285, 47);
			this.buttonAddToLibrarry.Name = "buttonAddToLibrarry";
			this.buttonAddToLibrarry.Size = new System.Drawing.Size(25, 25);
			this.buttonAddToLibrarry.TabIndex = 9;
			this.buttonAddToLibrarry.UseVisualStyleBackColor = true;
			this.buttonAddToLibrarry.Click += new System.EventHandler(this.OnButtonAddToLibrarry_Click);
			// 
			// buttonOpenLibrary
			// 
			this.buttonOpenLibrary.Image = global::WPFComponents.Properties.Resources.Open;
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
			this.buttonSaveLibrary.Image = global::WPFComponents.Properties.Resources.Save;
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
			this.buttonRemoveFromLibrary.Image = 
                        global::WPFComponents.Properties.Resources.Delete;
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
			this.buttonClear.Image = global::WPFComponents.Properties.Resources.Clear;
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

	}

}
