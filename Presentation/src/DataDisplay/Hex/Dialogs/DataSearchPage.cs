/*
 * Builds a WinForms search page where the user picks a category in a combo box, ticks search
 * providers of that category in a checked list, and sets each ticked provider's options in a
 * dynamic dialog. Ticking an item creates a provider through the controller, adds its dialog
 * sections, and records it in a dictionary keyed by descriptor. Unticking an item, or switching
 * category, removes the provider and its sections again. ValidatePage checks the dialog and then
 * copies the recorded providers into the data search parameters that Parameters returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Common.Resources;
using Presentation.DataDisplay.Hex.Search;

namespace Presentation.DataDisplay.Hex.Dialogs
{
    internal class DataSearchPage : SearchPage
    {
        #region Members

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxSearchCategory;
        private System.Windows.Forms.ListView listViewTypes;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderDescription;
        private System.Windows.Forms.ComboBox comboBoxSearchCategory;
        private System.Windows.Forms.GroupBox groupBoxSearchParameters;
        private Presentation.DynamicDialog.DynamicDialog dynamicDialog;

        /// <summary>
        /// Creates and removes provider instances, and hands back the dialog sections each one owns
        /// so they can be added to or taken out of dynamicDialog.
        /// </summary>
        private readonly SearchProvidersController _searchProvidersController = new SearchProvidersController();
        /// <summary>
        /// Maps each ticked descriptor to the provider created for it. An entry is added only after
        /// creation succeeds, and its values become SelectedSearchProviders in ValidatePage.
        /// </summary>
        private readonly Dictionary<SearchProviderDescriptor, Zalvetor.LegacyPlugins.Search.String.ISearchProvider> _selectedSearchProviders = new Dictionary<SearchProviderDescriptor, Zalvetor.LegacyPlugins.Search.String.ISearchProvider>();
        /// <summary>
        /// Starts true so that check changes raised while the page is being built are ignored until
        /// OnLoad clears it.
        /// </summary>
        private bool _loading = true;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Methods
        private void InitializeComponent()
        {
            this.groupBoxSearchCategory = new System.Windows.Forms.GroupBox();
            this.listViewTypes = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
            this.comboBoxSearchCategory = new System.Windows.Forms.ComboBox();
            this.groupBoxSearchParameters = new System.Windows.Forms.GroupBox();
            this.dynamicDialog = new Presentation.DynamicDialog.DynamicDialog();
            this.groupBoxSearchCategory.SuspendLayout();
            this.groupBoxSearchParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSearchCategory
            // 
            this.groupBoxSearchCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSearchCategory.Controls.Add(this.listViewTypes);
            this.groupBoxSearchCategory.Controls.Add(this.comboBoxSearchCategory);
            this.groupBoxSearchCategory.Location = new System.Drawing.Point(3, 3);
            this.groupBoxSearchCategory.Name = "groupBoxSearchCategory";
            this.groupBoxSearchCategory.Size = new System.Drawing.Size(314, 164);
            this.groupBoxSearchCategory.TabIndex = 10;
            this.groupBoxSearchCategory.TabStop = false;
            // 
            // listViewTypes
            // 
            this.listViewTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewTypes.BackColor = System.Drawing.SystemColors.Control;
            this.listViewTypes.CheckBoxes = true;
            this.listViewTypes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderDescription});
            this.listViewTypes.FullRowSelect = true;
            this.listViewTypes.GridLines = true;
            this.listViewTypes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewTypes.Location = new System.Drawing.Point(8, 41);
            this.listViewTypes.Name = "listViewTypes";
            this.listViewTypes.ShowGroups = false;
            this.listViewTypes.Size = new System.Drawing.Size(300, 117);
            this.listViewTypes.TabIndex = 9;
            this.listViewTypes.UseCompatibleStateImageBehavior = false;
            this.listViewTypes.View = System.Windows.Forms.View.Details;
            this.listViewTypes.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnListViewTypesItemChecked);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = Common.Resources.ResourceService.GetString("GlobalName");
            this.columnHeaderName.Width = 123;
            // 
            // columnHeaderDescription
            // 
            this.columnHeaderDescription.Text = Common.Resources.ResourceService.GetString("GlobalDescription");
            this.columnHeaderDescription.Width = 173;
            // 
            // comboBoxSearchCategory
            // 
            this.comboBoxSearchCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSearchCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSearchCategory.FormattingEnabled = true;
            this.comboBoxSearchCategory.Location = new System.Drawing.Point(8, 14);
            this.comboBoxSearchCategory.Name = "comboBoxSearchCategory";
            this.comboBoxSearchCategory.Size = new System.Drawing.Size(300, 21);
            this.comboBoxSearchCategory.TabIndex = 5;
            this.comboBoxSearchCategory.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxSearchCategorySelectedIndexChanged);
            // 
            // groupBoxSearchParameters
            // 
            this.groupBoxSearchParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSearchParameters.Controls.Add(this.dynamicDialog);
            this.groupBoxSearchParameters.Location = new System.Drawing.Point(3, 173);
            this.groupBoxSearchParameters.Name = "groupBoxSearchParameters";
            this.groupBoxSearchParameters.Padding = new System.Windows.Forms.Padding(10, 3, 10, 10);
            this.groupBoxSearchParameters.Size = new System.Drawing.Size(314, 274);
            this.groupBoxSearchParameters.TabIndex = 9;
            this.groupBoxSearchParameters.TabStop = false;
            this.groupBoxSearchParameters.Text = Common.Resources.ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchDataSearchParameters");
            // 
            // dynamicDialog
            // 
            this.dynamicDialog.AutoScroll = true;
            this.dynamicDialog.AutoSize = true;
            this.dynamicDialog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dynamicDialog.Location = new System.Drawing.Point(10, 16);
            this.dynamicDialog.Name = "dynamicDialog";
            this.dynamicDialog.Size = new System.Drawing.Size(294, 248);
            this.dynamicDialog.TabIndex = 7;
            // 
            // DataSearchPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxSearchCategory);
            this.Controls.Add(this.groupBoxSearchParameters);
            this.Name = "DataSearchPage";
            this.Size = new System.Drawing.Size(320, 450);
            this.groupBoxSearchCategory.ResumeLayout(false);
            this.groupBoxSearchParameters.ResumeLayout(false);
            this.groupBoxSearchParameters.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        
        #region Constructors
        public DataSearchPage()
        {
            InitializeComponent();
            // Categories must be filled before index 0 is chosen. Setting SelectedIndex raises
            // SelectedIndexChanged, which fills the list for the first category; at that point
            // _selectedCategory is still null, so nothing is removed.
            LoadSearchProvidersCategories();
            
            if (comboBoxSearchCategory.Items.Count > 0)
            {
                comboBoxSearchCategory.SelectedIndex = 0;
            }
            // Highlight text takes the hex view's data colour from configuration, while the
            // background is fixed to yellow.
            Presentation.DataDisplay.Hex.HexView.HexDataViewConfiguration configuration = global::Services.Configuration.ConfigurationService.GetSection<Presentation.DataDisplay.Hex.HexView.HexDataViewConfiguration>();
            _searchParameters = new Presentation.DataDisplay.Hex.Search.Data.DataSearchParameters()
            {
                TextColor = configuration.HexDataColor,
                BackgroundColor = Color.Yellow
            };

            Logic.Services.UserPlugins.UserPluginsService.PluginsModified += OnPluginsModify;
            listViewTypes.HandleCreated += OnListViewTypes_HandleCreated;
        }
        #endregion

        #region Events
        private void OnListViewTypes_HandleCreated(object sender, EventArgs e)
        {
            // While the flag is true, OnListViewTypesItemChecked returns at once, so check changes
            // neither create nor remove providers.
            _loading = true;
        }

        private void OnPluginsModify()
        {
        }
        #endregion

        #region Overrides of SearchPage
        public override bool ValidatePage()
        {
            // With no sections in the dialog, no provider is ticked, so the page reports the error
            // and fails validation.
            if (dynamicDialog.IsContainersEmpty)
            {
                MessageBox.Show(this, ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchDataErrorNoCategory"), ResourceService.GetString("GlobalError"), 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            
            dynamicDialog.UpdateSections();
            IEnumerable<string> messages;
            if (!dynamicDialog.ValidateDialog(out messages))
            {
                StringBuilder finalMessage = new StringBuilder();
                // The report is a header line ending in a colon, then one line per message, each
                // ending in CRLF; two messages give three lines.
                finalMessage.Append(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsSearchDataErrorInputErrors") + ":\r\n");
                foreach (string message in messages)
                {
                    finalMessage.AppendFormat("{0}\r\n", message);
                }

                MessageBox.Show(this, finalMessage.ToString(), ResourceService.GetString("GlobalError"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            // The array is rebuilt from the dictionary's values on each successful validation, so
            // it holds the providers ticked at that moment.
            List<Zalvetor.LegacyPlugins.Search.String.ISearchProvider> selectedSearchProviders = new List<Zalvetor.LegacyPlugins.Search.String.ISearchProvider>();
            foreach (var kvp in _selectedSearchProviders)
            {
                selectedSearchProviders.Add(kvp.Value);
            }
            _searchParameters.SelectedSearchProviders = selectedSearchProviders.ToArray();

            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            // The flag is cleared before base.OnLoad, so ticks made after loading create or remove
            // providers.
            _loading = false; 
            base.OnLoad(e);
        }
        #endregion


        #region Methods

        /// <summary>
        /// Each category appears once, in order of first occurrence. For descriptors in categories
        /// A, B, A, the combo box holds A, B.
        /// </summary>
        private void LoadSearchProvidersCategories()
        {
            comboBoxSearchCategory.Items.Clear();
            List<string> categories = new List<string>();
            foreach (SearchProviderDescriptor searchProviderDescriptor in SearchProvidersController.SearchProviders)
            {
                string category = searchProviderDescriptor.Category;
                if (!categories.Contains(category))
                {
                    comboBoxSearchCategory.Items.Add(category);
                    categories.Add(category);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list with unchecked items for descriptors whose category matches exactly.
        /// Each item's Tag holds its descriptor, which the check handler reads back.
        /// </summary>
        private void LoadSearchProvidersForCategory(string category)
        {
            listViewTypes.Items.Clear();
            foreach (SearchProviderDescriptor searchProviderDescriptor in SearchProvidersController.SearchProviders)
            {
                if (searchProviderDescriptor.Category == category)
                {
                    ListViewItem item = new ListViewItem(new string[] { searchProviderDescriptor.Name, searchProviderDescriptor.Description })
                                            {Tag = searchProviderDescriptor};
                    listViewTypes.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Visits every descriptor of the category; those never ticked have no dictionary entry and
        /// are skipped by RemoveSearchProviderConfiguration.
        /// </summary>
        private void RemoveSearchProvidersConfigurationForCategory(string category)
        {
            foreach (SearchProviderDescriptor searchProviderDescriptor in SearchProvidersController.SearchProviders)
            {
                if (searchProviderDescriptor.Category == category)
                {
                    RemoveSearchProviderConfiguration(searchProviderDescriptor);
                }
            }
        }

        /// <summary>
        /// The sections go into the dialog before the provider is recorded. Dictionary.Add throws
        /// for a descriptor that is already present, which ends up in the catch below.
        /// </summary>
        private void LoadSearchProviderConfiguration(SearchProviderDescriptor searchProviderDescriptor)
        {
            IEnumerable<Zalvetor.LegacyPlugins.DynamicDialog.IDynamicDialogSection> dynamicDialogSections;
            Zalvetor.LegacyPlugins.Search.String.ISearchProvider searchProvider;
            try
            {
                searchProvider = _searchProvidersController.CreateSearchProvider(searchProviderDescriptor, out dynamicDialogSections);
                foreach (Zalvetor.LegacyPlugins.DynamicDialog.IDynamicDialogSection dynamicDialogSection in dynamicDialogSections)
                {
                    dynamicDialog.AddSection(dynamicDialogSection);
                }

                _selectedSearchProviders.Add(searchProviderDescriptor, searchProvider);
            }
            catch (Exception ex)
            {
                // A failure is traced, logged and shown, then swallowed. The list item stays
                // ticked, but no dictionary entry exists for it.
                string message = ResourceService.GetString("PresentationDataDisplayHexDialogsDataSearchPageFailedToCreateSearchProvider", searchProviderDescriptor.Name, searchProviderDescriptor.Category, ex.Message);
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, message);
                global::Services.Logger.ServiceLog.Error(ex);
                MessageBox.Show(this, message, ResourceService.GetString("GlobalError"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Acts only on descriptors found in the dictionary. The entry is removed after all its
        /// sections are gone; if the controller throws, the entry stays.
        /// </summary>
        private void RemoveSearchProviderConfiguration(SearchProviderDescriptor searchProviderDescriptor)
        {
            if (_selectedSearchProviders.TryGetValue(searchProviderDescriptor, out Zalvetor.LegacyPlugins.Search.String.ISearchProvider searchProvider))
            {
                IEnumerable<Zalvetor.LegacyPlugins.DynamicDialog.IDynamicDialogSection> dynamicDialogSections;
                try
                {
                    _searchProvidersController.RemoveSearchProvider(searchProvider, out dynamicDialogSections);
                    foreach (Zalvetor.LegacyPlugins.DynamicDialog.IDynamicDialogSection dynamicDialogSection in dynamicDialogSections)
                    {
                        dynamicDialog.RemoveSection(dynamicDialogSection);
                    }
                    _selectedSearchProviders.Remove(searchProviderDescriptor);
                }
                catch (Exception ex)
                {
                    string message = ResourceService.GetString("PresentationDataDisplayHexDialogsDataSearchPageFailedToRemoveSearchProvider", searchProviderDescriptor.Name, searchProviderDescriptor.Category, ex.Message);
                    global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Error, message);
                    global::Services.Logger.ServiceLog.Error(ex);
                    MessageBox.Show(this, message, ResourceService.GetString("GlobalError"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion

        #region UI Events

        private void OnListViewTypesItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (_loading)
            {
                return;
            }

            // Tag was set to the descriptor when LoadSearchProvidersForCategory built the item.
            SearchProviderDescriptor searchProviderDescriptor = (SearchProviderDescriptor)e.Item.Tag;
            if (e.Item.Checked)
            {
                LoadSearchProviderConfiguration(searchProviderDescriptor);
            }
            else
            {
                RemoveSearchProviderConfiguration(searchProviderDescriptor);
            }
        }

        private void OnComboBoxSearchCategorySelectedIndexChanged(object sender, EventArgs e)
        {
            // The previous category's providers and sections are dropped before the list is
            // refilled. Their items vanish with the refill and could no longer be unticked.
            if (_selectedCategory != null)
            {
                RemoveSearchProvidersConfigurationForCategory(_selectedCategory);
            }

            // Because the combo box is a DropDownList, Text is the selected category string.
            string category = comboBoxSearchCategory.Text;
            LoadSearchProvidersForCategory(category);

            _selectedCategory = category;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Stays null until the first category is selected, which tells the handler that nothing
        /// needs removing.
        /// </summary>
        private string _selectedCategory;
        /// <summary>
        /// Assigned once in the constructor. ValidatePage fills its SelectedSearchProviders before
        /// the page is accepted.
        /// </summary>
        private readonly Presentation.DataDisplay.Hex.Search.Data.DataSearchParameters _searchParameters;
        public override Presentation.DataDisplay.Hex.Search.SearchParameters Parameters
        {
            get { return _searchParameters; }
        }
        #endregion
    }
}
