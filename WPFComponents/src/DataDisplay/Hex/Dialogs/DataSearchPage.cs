/*
 * Lets the user pick a category of search providers, tick providers in that category, and fill in
 * the input sections each ticked provider adds to an embedded dynamic dialog. It then collects
 * those providers into the search parameters. Choosing a category lists its providers. Ticking one
 * creates the provider through the controller and adds its sections, unticking removes both, and
 * switching category first removes every loaded provider of the old category. The dictionary of
 * selected providers links these steps to ValidatePage, which checks the dialog and copies the
 * providers into the parameters returned by Parameters. While a loading flag is set, ticks are not
 * acted on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Zalvetor.LegacyPlugins.DynamicDialog;
using Zalvetor.LegacyPlugins.Search.String;
using Common.Resources;
using Logic.Services.UserPlugins;
using Services.Configuration;
using Services.Logger;
using Services.Trace;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.DataDisplay.Hex.Search;
using WPFComponents.DataDisplay.Hex.Search.Data;
using WPFComponents.DynamicDialog;

namespace WPFComponents.DataDisplay.Hex.Dialogs
{
    internal class DataSearchPage : SearchPage
    {
        #region Fields

        /// <summary>
        /// This instance creates and removes providers together with their dialog sections, while
        /// the descriptor list is read from the static SearchProvidersController.SearchProviders.
        /// </summary>
        private readonly SearchProvidersController _searchProvidersController = new SearchProvidersController();
        private readonly DataSearchParameters _searchParameters;
        /// <summary>
        /// Keys are ticked descriptors whose provider was created without an exception; a failed
        /// creation leaves no entry, so ValidatePage passes on only created providers.
        /// </summary>
        private readonly Dictionary<SearchProviderDescriptor, ISearchProvider> _selectedSearchProviders = new Dictionary<SearchProviderDescriptor, ISearchProvider>();
        /// <summary>
        /// Null until the first category is chosen, so the first selection has nothing to remove.
        /// </summary>
        private string _selectedCategory;

        #endregion

        #region Constructors & Destructor

        public DataSearchPage()
        {
            InitializeComponent();

            LoadSearchProvidersCategories();

            if (comboBoxSearchCategory.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, which InitializeComponent has
                // already wired, so the first category's providers are listed here; with no
                // categories the list stays empty.
                comboBoxSearchCategory.SelectedIndex = 0;
            }

            // The text colour comes from the hex view configuration and the background is a fixed
            // yellow; this one instance is returned by Parameters and completed by ValidatePage.
            HexDataViewConfiguration hexDataViewConfiguration = ConfigurationService.GetSection<HexDataViewConfiguration>();

            _searchParameters = new DataSearchParameters
            {
                TextColor = hexDataViewConfiguration.HexDataColor,
                BackgroundColor = Color.Yellow,
            };

            UserPluginsService.PluginsModified += OnPluginsModify;
            // Creating the list view's handle sets _loading back to true, which stops
            // OnListViewTypesItemChecked from acting on ticks until OnLoad clears it.
            listViewTypes.HandleCreated += OnListViewTypes_HandleCreated;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false after showing an error box when no provider sections are present or the
        /// dialog rejects its input. Only on success are the selected providers copied into the
        /// parameters, so SelectedSearchProviders reflects the last successful validation.
        /// </summary>
        public override bool ValidatePage()
        {
            if (dynamicDialog.IsContainersEmpty)
            {
                MessageBox.Show(
                    this,
                    ResourceService.GetString(
                        "ClientDataDisplayHexDataDisplayDialogsSearchDataErrorNoCategory"),
                    ResourceService.GetString("GlobalError"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }

            // UpdateSections runs before ValidateDialog so that validation sees the sections in
            // their updated state.
            dynamicDialog.UpdateSections();

            IEnumerable<string> errorMessages;
            if (dynamicDialog.ValidateDialog(out errorMessages) == false)
            {
                var errorMessageBuilder = new StringBuilder();
                // With two errors the text is the heading, a colon and a line break, followed by
                // each message on its own line ending in \r\n.
                errorMessageBuilder.Append(
                    ResourceService.GetString(
                        "ClientDataDisplayHexDataDisplayDialogsSearchDataErrorInputErrors") + ":\r\n");
                foreach (string errorMessage in errorMessages)
                {
                    errorMessageBuilder.AppendFormat("{0}\r\n", errorMessage);
                }

                MessageBox.Show(
                    this,
                    errorMessageBuilder.ToString(),
                    ResourceService.GetString("GlobalError"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return false;
            }

            // One entry per recorded provider, taken in the dictionary's enumeration order.
            var selectedSearchProvidersContainer = new List<ISearchProvider>();
            foreach (ISearchProvider searchProvider in _selectedSearchProviders.Values)
            {
                selectedSearchProvidersContainer.Add(searchProvider);
            }

            _searchParameters.SelectedSearchProviders = selectedSearchProvidersContainer.ToArray();
            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Clears the flag set at construction and by list view handle creation, so ticks are
            // acted on from here on.
            _loading = false;
            base.OnLoad(e);
        }

        private void OnListViewTypes_HandleCreated(object sender, EventArgs e)
        {
            _loading = true;
        }

        private void OnPluginsModify()
        {
        }

        private void LoadSearchProvidersCategories()
        {
            comboBoxSearchCategory.Items.Clear();

            var categories = new List<string>();
            // Categories are added in the order first met, without duplicates: descriptors in
            // categories A, B, A give the entries A and B.
            foreach (SearchProviderDescriptor searchProviderDescriptor in SearchProvidersController.SearchProviders)
            {
                string category = searchProviderDescriptor.Category;

                if (categories.Contains(category) == false)
                {
                    comboBoxSearchCategory.Items.Add(category);
                    categories.Add(category);
                }
            }
        }

        private void LoadSearchProvidersForCategory(string category)
        {
            listViewTypes.Items.Clear();
            foreach (SearchProviderDescriptor searchProviderDescriptor in SearchProvidersController.SearchProviders)
            {
                if (searchProviderDescriptor.Category == category)
                {
                    // The descriptor stored in Tag is what OnListViewTypesItemChecked casts back
                    // to find which provider was ticked.
                    var listViewItem = new ListViewItem(new[] { searchProviderDescriptor.Name, searchProviderDescriptor.Description });
                    listViewItem.Tag = searchProviderDescriptor;
                    listViewTypes.Items.Add(listViewItem);
                }
            }
        }

        private void RemoveSearchProvidersConfigurationForCategory(string category)
        {
            // Only descriptors that currently have a provider in _selectedSearchProviders are
            // affected, since RemoveSearchProviderConfiguration does nothing for the rest.
            foreach (SearchProviderDescriptor searchProviderDescriptor in SearchProvidersController.SearchProviders)
            {
                if (searchProviderDescriptor.Category == category)
                {
                    RemoveSearchProviderConfiguration(searchProviderDescriptor);
                }
            }
        }

        private void LoadSearchProviderConfiguration(SearchProviderDescriptor searchProviderDescriptor)
        {
            IEnumerable<IDynamicDialogSection> dynamicDialogSections;
            ISearchProvider searchProvider;
            try
            {
                // The controller returns the new provider and, through the out parameter, the
                // sections for its input; every section is added to the dialog before the provider
                // is recorded.
                searchProvider = _searchProvidersController.CreateSearchProvider(
                    searchProviderDescriptor, out dynamicDialogSections);

                foreach (IDynamicDialogSection dynamicDialogSection in dynamicDialogSections)
                {
                    dynamicDialog.AddSection(dynamicDialogSection);
                }

                _selectedSearchProviders.Add(searchProviderDescriptor, searchProvider);
            }
            catch (Exception e)
            {
                // Any failure is traced, logged and shown to the user; the descriptor is not
                // recorded, so it takes no part in ValidatePage.
                string message = ResourceService.GetString(
                    "PresentationDataDisplayHexDialogsDataSearchPageFailedToCreateSearchProvider",
                    new object[] {searchProviderDescriptor.Name, searchProviderDescriptor.Category, e.Message});
                TraceService.Trace(TraceLevel.Error, message);
                ServiceLog.Error(e);
                MessageBox.Show(
                   this,
                   message,
                   ResourceService.GetString("GlobalError"),
                   MessageBoxButtons.OK,
                   MessageBoxIcon.Error);
            }
        }

        private void RemoveSearchProviderConfiguration(SearchProviderDescriptor searchProviderDescriptor)
        {
            ISearchProvider searchProvider;
            // Does nothing for a descriptor that has no recorded provider.
            if (_selectedSearchProviders.TryGetValue(searchProviderDescriptor, out searchProvider))
            {
                try
                {
                    IEnumerable<IDynamicDialogSection> dynamicDialogSections;
                    _searchProvidersController.RemoveSearchProvider(searchProvider, out dynamicDialogSections);

                    foreach (IDynamicDialogSection dynamicDialogSection in dynamicDialogSections)
                    {
                        dynamicDialog.RemoveSection(dynamicDialogSection);
                    }

                    // The entry is dropped only after its sections are removed, so if removal
                    // throws, the provider stays recorded and ValidatePage still passes it on.
                    _selectedSearchProviders.Remove(searchProviderDescriptor);
                }
                catch (Exception e)
                {
                    string message = ResourceService.GetString(
                        "PresentationDataDisplayHexDialogsDataSearchPageFailedToRemoveSearchProvider",
                        new object[] {searchProviderDescriptor.Name, searchProviderDescriptor.Category, e.Message});
                    TraceService.Trace(TraceLevel.Error, message);
                    ServiceLog.Error(e);
                    MessageBox.Show(
                        this,
                        message,
                        ResourceService.GetString("GlobalError"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
        }

        private void OnListViewTypesItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Ticks are ignored while _loading is true.
            if (_loading == false)
            {
                var searchProviderDescriptor = (SearchProviderDescriptor)e.Item.Tag;
                if (e.Item.Checked)
                {
                    LoadSearchProviderConfiguration(searchProviderDescriptor);
                }
                else
                {
                    RemoveSearchProviderConfiguration(searchProviderDescriptor);
                }
            }
        }

        private void OnComboBoxSearchCategorySelectedIndexChanged(object sender, EventArgs e)
        {
            if (_selectedCategory != null)
            {
                // The previous category's providers and sections are removed before the new list
                // is shown, so the dialog holds sections only from the current category.
                RemoveSearchProvidersConfigurationForCategory(_selectedCategory);
            }

            // In a DropDownList combo box, Text is the selected item, here the category string.
            string category = comboBoxSearchCategory.Text;

            LoadSearchProvidersForCategory(category);

            _selectedCategory = category;
        }

        #endregion

        #region Properties

        public override SearchParameters Parameters
        {
            get { return _searchParameters; }
        }

        #endregion

        #region Code generated by the Designer

        private IContainer components;
        private GroupBox groupBoxSearchCategory;
        private ListView listViewTypes;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderDescription;
        private ComboBox comboBoxSearchCategory;
        private GroupBox groupBoxSearchParameters;
        private DynamicDialog.DynamicDialog dynamicDialog;
        private bool _loading = true; // Setting to true disables item selected handler on loading because the form load event is not called.

        /// <summary>
        /// Disposes the designer component container only when disposing explicitly, then lets the
        /// base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBoxSearchCategory = new System.Windows.Forms.GroupBox();
            this.listViewTypes = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
            this.comboBoxSearchCategory = new System.Windows.Forms.ComboBox();
            this.groupBoxSearchParameters = new System.Windows.Forms.GroupBox();
            this.dynamicDialog = new WPFComponents.DynamicDialog.DynamicDialog();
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
    }
}
