using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;
using Common.Resources;
using Common.WPF.Services;
using Data;
using Data.Fields;
using Data.Files;
using Data.Models;
using Data.Models.Calendar;
using Data.Models.LocationModels;
using Data.Models.TelephonyModels;
using Infrastructure;
using Logic.Services.Project;
using Logic.Services.Reports;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Services;
using Services.JumpService;
using Services.Logger;
using Services.Trace;
using Services.Translation;
using Utils.Types;
using WPFComponents.ConfigurationSettings.ViewModels;
using WPFComponents.DataControllers;
using WPFComponents.DataVirtualization;
using WPFComponents.ExportCommands;
using WPFComponents.ImageTable;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.ModelPresenter;
using WPFComponents.ModelPresenter.FactoryVM;
using WPFComponents.Services.ConversationService;
using WPFComponents.Services.Document;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.Utils.Extensions;
using WPFComponents.ViewModels;
using WPFComponents.WPFGrid;
using WPFComponents.WPFGrid.Rules;
using WPFComponents.Workspace;
using WPFComponents.Translation;
using EventStatus = Data.Models.Calendar.EventStatus;

namespace WPFComponents.ModelViewers.WpfDataGrid
{
    public class ModelDataGridVM : WpfDataGridVM
    {
        #region Members

        /// <summary>
        /// One-shot timer that delays marking HexRemarkItem by 500 ms. Its Elapsed handler runs on
        /// a thread-pool thread, which is why HexRemarkTimerElapsed goes through the dispatcher.
        /// Dispose disposes it and sets it to null.
        /// </summary>
        private Timer _hexRemarkTimer;
        private bool _showCreateConversationButton;
        private bool _showGetAddressButton;
        /// <summary>
        /// Guards _hexRemarkItem, which the UI thread writes and the timer thread reads.
        /// </summary>
        private readonly object _hexRemarkItemSync = new object();
        /// <summary>
        /// The field and row pair highlighted by the last SetGridSelection. OnSelectedItemChanged
        /// unselects and clears it when another row is chosen, while OnSelectedColumnChanged only
        /// unselects its field.
        /// </summary>
        protected SelectedModelFieldVM _lastMarkedSelected;
        private object _hexRemarkItem;
        private readonly PointExtractor _pointExtractor = new PointExtractor();
        private ICommand _exportItemToEmlCommand;
        private readonly IAddressService _addressService;
        private bool _isAddressServiceUsed;
        private bool _isUfedReader;
        private bool _filterWithMapAddress;
        private bool _filterWithoutMapAddress;
        private bool _showAll;
        /// <summary>
        /// Address lookups in flight, keyed by location Id. TryAdd allows one pending request per
        /// location, a successful callback removes its entry, and AddressServiceFinishedWork
        /// empties the whole map.
        /// </summary>
        private ConcurrentDictionary<Guid, ILocation> _locationRequests = new ConcurrentDictionary<Guid, ILocation>();
        private WPFSearchMatch _searchMatch;
        private bool _showExportJourneysButton;
        private ICommand _exportJourneyCommand;

        #endregion Members

        /// <summary>
        /// The handlers attached here to RecoveryManager, the address service and the views
        /// configuration are detached in Dispose. The address service is fetched only outside the
        /// UFED reader, so _addressService stays null there. The address paths either test for null
        /// or depend on GetAddressCommand, which exists only when the service is set.
        /// </summary>
        public ModelDataGridVM()
        {
            RecoveryManager.SessionLoaded += SessionManageSessionLoaded;
            ShowRightPaneButton = true;
            // With AutoReset false, each Start produces at most one Elapsed call.
            _hexRemarkTimer = new Timer(500d);
            _hexRemarkTimer.AutoReset = false;
            _hexRemarkTimer.Elapsed += HexRemarkTimerElapsed;
            ShowBookmarkButtons = true;

            if (!WorkspaceManager.IsUFEDReader)
            {
                _addressService = ServiceManager.Get<IAddressService>();
                _addressService.FinishedWork += AddressServiceFinishedWork;
            }

            // ShowAll starts true, while the two map-address filters start false.
            _showAll = true;
            ConfigurationSettings.ViewModels.ConfigurationHelper.ViewsConfiguration.PropertyChanged += ViewsConfigurationPropertyChanged;

            EventAggregator = ServiceManager.Get<IEventAggregator>();
        }

        /// <summary>
        /// Any property change in the views configuration re-evaluates the address toolbar button,
        /// whichever property changed.
        /// </summary>
        private void ViewsConfigurationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetAddressToolBarButtonButton();
        }

        /// <summary>
        /// Dropping every pending entry lets locations whose lookup got no successful answer be
        /// requested again.
        /// </summary>
        private void AddressServiceFinishedWork()
        {
            _locationRequests.Clear();
        }

        /// <summary>
        /// Reads the item current when the timer fires, not the one that was current when the timer
        /// started. Invoke blocks the timer thread until the mark finishes on the UI thread. Items
        /// that are neither FieldVM nor ModelVM, null included, mark nothing.
        /// </summary>
        void HexRemarkTimerElapsed(object sender, ElapsedEventArgs e)
        {
            var item = HexRemarkItem;
            if (item is FieldVM)
            {
                FieldVM fieldVm = item as FieldVM;

                Application.Current.Dispatcher.Invoke(new Action<IField>(MarkFieldInHex), fieldVm.Instance);
            }
            else if (item is ModelVM)
            {
                ModelVM modelVm = item as ModelVM;

                Application.Current.Dispatcher.Invoke(new Action<Model>(MarkModelInHex), modelVm.Data);
            }
        }

        /// <summary>
        /// Set only in Initialize, from the runtime type of the first row. It stays null for an
        /// empty grid, and that turns the type-based buttons off.
        /// </summary>
        protected Type ModelType { get; private set; }

        public ICommand ViewerMouseDownCommand { get; protected set; }

        public ICommand CreateConversationCommand { get; protected set; }

        public ICommand GetAddressCommand { get; private set; }

        public ICommand ExportJourneyToKmlCommand { get; protected set; }

        public bool ShowExportJourneysButton
        {
            get { return _showExportJourneysButton; }
            set
            {
                _showExportJourneysButton = value;
                OnPropertyChanged("ShowExportJourneysButton");
            }
        }

        public bool ShowCreateConversationButton
        {
            get
            {
                return _showCreateConversationButton;
            }
            set
            {
                if (_showCreateConversationButton != value)
                {
                    _showCreateConversationButton = value;
                    OnPropertyChanged("ShowCreateConversationButton");
                }
            }
        }

        /// <summary>
        /// The cast holds because GetItemsProvider creates a ModelDataProvider.
        /// </summary>
        protected ModelDataProvider ModelItemsProvider
        {
            get { return ((ModelDataProvider)ItemsProvider); }
        }

        /// <summary>
        /// Setting the same reference again does nothing. A different reference is stored under the
        /// lock and starts the 500 ms one-shot timer, and HexRemarkTimerElapsed reads the value
        /// back when it fires.
        /// </summary>
        public object HexRemarkItem
        {
            get { lock (_hexRemarkItemSync)return _hexRemarkItem; }
            set
            {
                lock (_hexRemarkItemSync)
                {
                    if (!object.ReferenceEquals(_hexRemarkItem, value))
                    {
                        _hexRemarkItem = value;
                        _hexRemarkTimer.Start();
                    }
                }
            }
        }

        public bool ShowGetAddressButton
        {
            get
            {
                return _showGetAddressButton;
            }
            set
            {
                if (_showGetAddressButton == value)
                {
                    return;
                }
                _showGetAddressButton = value;
                OnPropertyChanged("ShowGetAddressButton");
            }
        }

        /// <summary>
        /// This flag and the two map-address flags below each call RefreshFilter after notifying,
        /// so the grid runs FilterItem over its rows again. Setting a flag to its current value
        /// does nothing.
        /// </summary>
        public bool ShowAll
        {
            get
            {
                return _showAll;
            }
            set
            {
                if (_showAll == value)
                {
                    return;
                }
                _showAll = value;
                OnPropertyChanged("ShowAll");
                RefreshFilter();
            }
        }

        public bool FilterWithMapAddress
        {
            get
            {
                return _filterWithMapAddress;
            }
            set
            {
                if (_filterWithMapAddress == value)
                {
                    return;
                }
                _filterWithMapAddress = value;
                OnPropertyChanged("FilterWithMapAddress");
                RefreshFilter();
            }
        }

        public bool FilterWithoutMapAddress
        {
            get
            {
                return _filterWithoutMapAddress;
            }
            set
            {
                if (_filterWithoutMapAddress == value)
                {
                    return;
                }
                _filterWithoutMapAddress = value;
                OnPropertyChanged("FilterWithoutMapAddress");
                RefreshFilter();
            }
        }

        protected IEventAggregator EventAggregator { get; private set; }
        /// <summary>
        /// Set by SetGridSelection and FilterMultiModelFields to the match the view should
        /// highlight.
        /// </summary>
        public WPFSearchMatch SearchMatch
        {
            get { return _searchMatch; }
            set
            {
                if (_searchMatch == value)
                {
                    return;
                }
                _searchMatch = value;
                OnPropertyChanged("SearchMatch");
            }
        }

        /// <summary>
        /// The base grid wraps each added object with this. WrapModel hands it to ModelVMFactory
        /// cast as Model, so an object that is not a Model reaches the factory as null.
        /// </summary>
        protected override Func<object, object> GetAddCallBackFunc()
        {
            return WrapModel;

        }
        protected virtual object WrapModel(object model)
        {
            return ModelVMFactory.WrapModel(model as Model);
        }

        /// <summary>
        /// Needs ModelType. When it is null, only the address button is re-evaluated and the other
        /// three flags keep their values. Mail export is offered for exactly Email, MMS and SMS,
        /// while journey export also covers subclasses of Journey.
        /// </summary>
        protected virtual void InitializeMenuButtons()
        {
            if (ModelType != null)
            {
                ShowCreateConversationButton = IsSupportConversationView(ModelType.Name);
                ShowExportMailButton = ModelType == typeof(Email) || ModelType == typeof(MMS) || ModelType == typeof(SMS);
                ShowExportJourneysButton = typeof(Journey).IsAssignableFrom(ModelType);
            }
            SetAddressToolBarButtonButton();
        }

        /// <summary>
        /// The button shows only when every condition holds: offline maps are off, a model type is
        /// known and implements ILocation, the address service exists and reports IsAccessable, and
        /// _isUfedReader is false.
        /// </summary>
        private void SetAddressToolBarButtonButton()
        {
            ShowGetAddressButton = !ServiceManager.Get<IOfflineMapPackageService>().UseOfflineMaps
                                   && ModelType != null
                                   && typeof(ILocation).IsAssignableFrom(ModelType)
                                   && _addressService != null
                                   && _addressService.IsAccessable
                                   && !_isUfedReader;
        }

        /// <summary>
        /// Row-specific items are added only when the menu opens on a row.
        /// </summary>
        protected override void GridContextMenuIsOpening(MenuEventArgs args)
        {
            base.GridContextMenuIsOpening(args);
            if (args.CurrentItem != null)
            {
                if (ShowExportMailButton)
                {
                    args.MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("ExportEmailToFileExportToFile"), _exportItemToEmlCommand));
                }
                if (ShowExportJourneysButton)
                {
                    args.MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"), _exportJourneyCommand));
                }
                // The address item casts the row to ModelVM and checks the service's IsAvaliable,
                // while the toolbar button checks IsAccessable instead.
                if (!ServiceManager.Get<IOfflineMapPackageService>().UseOfflineMaps && ((ModelVM)args.CurrentItem).Data is ILocation && _addressService != null && _addressService.IsAvaliable && !WorkspaceManager.IsUFEDReader)
                {
                    args.MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("LocationMapAddressGetAddress"), GetAddressCommand));
                }
                // The menu item passes no parameter, so the clicked row is handed to the command here.
                object item = args.CurrentItem;
                if (TranslationCommands.TranslateCommand.CanExecute(item))
                {
                    args.MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("TranslateCommandTitle_D"), () => TranslationCommands.TranslateCommand.Execute(item)));
                }
            }
        }

        /// <summary>
        /// Reads the first row of VirtualDataView to learn ModelType; with an empty view, ModelType
        /// stays null and show stays false. ShowCreateConversationButton is set again after
        /// InitializeMenuButtons, which a subclass may override, so the value taken from the first
        /// row wins. Column rules then run over _tableData, and the confidence column is shown when
        /// Project.ContainsGarbage is true.
        /// </summary>
        public override void Initialize(object param)
        {
            base.Initialize(param);
            bool show = false;
            var dataEnumerator = VirtualDataView.Collection.GetEnumerator();
            if (dataEnumerator.MoveNext())
            {
                var firstModel = dataEnumerator.Current as ModelVM;
                if (firstModel != null)
                {
                    ModelType = firstModel.Data.GetType();
                    show = IsSupportConversationView(ModelType.Name);
                }
            }

            InitializeMenuButtons();
            ShowCreateConversationButton = show;

            RunColumnRules();

            ShowConfidence = Project.ContainsGarbage;
        }

        /// <summary>
        /// GetAddressCommand is created only when the address service exists, so it stays null in
        /// the UFED reader. Its can-execute check therefore reads _addressService without a null
        /// test.
        /// </summary>
        protected override void InitializeCommands()
        {
            base.InitializeCommands();
            CreateConversationCommand = new ActionCommand<GridSortEventArgs>(CreateConversationCommand_Executed, CreateConversationCommand_CanExecuted);
            ViewerMouseDownCommand = new ActionCommand<MouseButtonEventArgs>(ViewerMouseDownCommand_Executed);
            _exportItemToEmlCommand = new ActionCommand(ExportToEml);
            // ExportJourneyToKmlCommand does the export, and _exportJourneyCommand wraps it for
            // the context menu by choosing the rows in ExportJourneys.
            ExportJourneyToKmlCommand = new ExportJourneysToKmlCommand() { Project = Project };
            _exportJourneyCommand = new ActionCommand(ExportJourneys);
            if (_addressService != null)
            {
                GetAddressCommand = new ActionCommand(GetAddressCommand_Executed, ()=>GetAddressCommandCanExecute());

            }

        }


        /// <summary>
        /// Each ColumnRule is a comma-separated string with at least two parts; fewer parts throw
        /// InvalidOperationException and stop the remaining rules. Activator.CreateInstance(string,
        /// string) takes the assembly name first and the type name second, so rules[1] is passed as
        /// the assembly and rules[0] as the type, and anything after the second comma is ignored.
        /// For example, "Ns.MyRule,MyAssembly" creates Ns.MyRule from MyAssembly. The object must
        /// be a ModelColumnRule; it receives _tableData and runs at once.
        /// </summary>
        private void RunColumnRules()
        {
            if (_tableData == null)
            {
                return;
            }
            foreach (ColumnDescriptor descriptor in ColumnDescriptors)
            {
                if (!string.IsNullOrWhiteSpace(descriptor.ColumnRule))
                {
                    string[] rules = descriptor.ColumnRule.Split(',');
                    if (rules.Length < 2)
                    {
                        throw new InvalidOperationException("Invalid rule definition");
                    }

                    // The string of the class type.
                    var assemblyQualifiedName = rules[0];
                    var columnName = rules[1];

                    System.Runtime.Remoting.ObjectHandle handle = Activator.CreateInstance(columnName, assemblyQualifiedName);
                    if (null != handle)
                    {
                        var columnRule = (ModelColumnRule)handle.Unwrap();
                        columnRule.TableData = _tableData;
                        columnRule.Run();
                    }
                }
            }
        }
        /// <summary>
        /// ExportFromRightClick is true only around the Execute call, so exports started elsewhere
        /// run with it false. Several selected rows are exported together; with no selection, the
        /// current item alone is wrapped in an array.
        /// </summary>
        private void ExportToEml()
        {
            if (ExportMailToFileCommand == null)
            {
                return;
            }
            // add ExportFromRightClick on details
            ((ExportEmailsToFilesCommand)ExportMailToFileCommand).ExportFromRightClick = true;
            // export the SelectedItems 
            if (SelectedItems != null && SelectedItems.Count() > 0)
            {
                ExportMailToFileCommand.Execute(SelectedItems);
            }
            else if (SelectedItem != null)
            {
                ExportMailToFileCommand.Execute(new object[] { SelectedItem });
            }
            // remove ExportFromRightClick on details
            ((ExportEmailsToFilesCommand)ExportMailToFileCommand).ExportFromRightClick = false;
        }

        /// <summary>
        /// RecoveryManager raises this for every session, and only the session matching this grid's
        /// project checks the address rule.
        /// </summary>
        private void SessionManageSessionLoaded(Guid obj)
        {
            if (ProjectGuid.Equals(obj))
            {
                CheckAddressRule();
            }
        }

        /// <summary>
        /// The provider gets a list copy of the table rows, the sort handler, and FilterItem as its
        /// predicate. Rows are loaded when the provider adds them to a page and unloaded when it
        /// removes them.
        /// </summary>
        protected override ISelectableItemsProvider GetItemsProvider()
        {
            var provider = new ModelDataProvider(_tableData.Data.Cast<object>().ToList(), SortHandler, FilterItem, null);
            provider.ItemAddedToPage += ItemsProviderItemAddedToPage;
            provider.ItemRemovedFromPage += ItemsProviderItemRemovedFromPage;
            return provider;
        }

        private static void ItemsProviderItemRemovedFromPage(ModelVM item)
        {
            item.Unload();
        }

        private static void ItemsProviderItemAddedToPage(ModelVM item)
        {
            item.Load();
        }

        /// <summary>
        /// Compares the short type name case-sensitively, so "SMS" matches while "Sms" or a
        /// namespace-qualified name does not.
        /// </summary>
        protected bool IsSupportConversationView(string modelType)
        {
            return modelType == "MMS" ||
                     modelType == "SMS" ||
                     modelType == "Chat" ||
                     modelType == "Email" ||
                     modelType == "Call" ||
                     modelType == "InstantMessage";
        }

        /// <summary>
        /// Asks the first row of the table for the field type. First throws
        /// InvalidOperationException when the table is empty.
        /// </summary>
        protected override Type GetFieldType(string name)
        {
            var model = _tableData.Data.Cast<ModelVM>().First();
            return model.GetFieldType(name);
        }


        /// <summary>
        /// Acts only on a left double-click. A click inside a text box lands on an inner element
        /// whose type is named TextBoxView, so the loop climbs the visual tree to the first
        /// ancestor whose type name contains TextBox, where ExtraDataPlacer data is looked up. If
        /// no such ancestor exists, the walk ends at null and nothing happens. The mark here is
        /// immediate, unlike the timed mark made on selection.
        /// </summary>
        private void ViewerMouseDownCommand_Executed(MouseButtonEventArgs args)
        {
            if (args.ClickCount == 2 && args.ChangedButton == MouseButton.Left)
            {
                DependencyObject dependencyObject = args.OriginalSource as DependencyObject;

                if (dependencyObject != null)
                {
                    if (dependencyObject.GetType().Name == "TextBoxView")
                    {
                        do
                        {
                            dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
                        }
                        while (dependencyObject != null && !dependencyObject.GetType().Name.Contains("TextBox"));
                    }

                    if (dependencyObject == null)
                    {
                        return;
                    }

                    var data = ExtraDataPlacer.GetData(dependencyObject);
                    if (data == null)
                    {
                        return;
                    }
                    if (data is IField)
                    {
                        MarkFieldInHex(data as IField);
                    }
                    else if (data is Model)
                    {
                        MarkModelInHex(data as Model);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the timer first, so a pending timed mark does not follow this one. Returns when
        /// the grid is disposed or has neither a view nor a selection. The -1 and TextSearch
        /// arguments go to ModelsController unchanged. Any exception from fetching or appending is
        /// swallowed and nothing is reported.
        /// </summary>
        private void MarkFieldInHex(IField field)
        {
            _hexRemarkTimer.Stop();
            if (IsDisposed || (VirtualDataView == null && SelectedItem == null))
            {
                return;
            }
            try
            {                
                DocumentService.AppendData(ModelsController.GetDataContents(field, -1, DisplayMethod.TextSearch), ProjectGuid);
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch
            {
                
            }
            // ReSharper restore EmptyGeneralCatchClause
        }

        /// <summary>
        /// Uses the same guard and exception handling as MarkFieldInHex but appends the whole
        /// model's contents, and this method leaves the timer running.
        /// </summary>
        private void MarkModelInHex(Model model)
        {
            if (IsDisposed || (VirtualDataView == null && SelectedItem == null))
            {
                return;
            }
            try
            {
                DocumentService.AppendData(ModelsController.GetDataContents(model, DisplayMethod.TextSearch), ProjectGuid);
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch
            {
            }
            // ReSharper restore EmptyGeneralCatchClause
        }

        /// <summary>
        /// Unselects the search-marked pair when the new row differs from the row SetGridSelection
        /// marked. The new row then becomes HexRemarkItem for the timed mark. When Filter holds
        /// text, the row's multi-model fields are searched so SearchMatch points at the first hit.
        /// </summary>
        protected override void OnSelectedItemChanged(object oldValue, object newValue)
        {
            base.OnSelectedItemChanged(oldValue, newValue);
            if (_lastMarkedSelected != null && _lastMarkedSelected.Item != newValue)
            {
                _lastMarkedSelected.Select(false);
                _lastMarkedSelected = null;
            }
            HexRemarkItem = newValue;
            if (newValue != null && !string.IsNullOrWhiteSpace(Filter) )
            {
                FilterMultiModelFields();
            }
        }

        /// <summary>
        /// Mirrors the grid selection into ModelVM.IsSelected; items of any other type are handled
        /// by the base only.
        /// </summary>
        protected override void OnSelectItem(object item, bool select)
        {
            base.OnSelectItem(item, select);
            var model = item as ModelVM;
            if (model != null)
            {
                model.IsSelected = select;
            }
        }

        /// <summary>
        /// Only the field highlight of the marked pair is cleared here, and the pair stays in
        /// _lastMarkedSelected until the row changes. If the selected row has a field for the new
        /// column, that field's view model becomes HexRemarkItem, so the timed mark shows the field
        /// rather than the whole row.
        /// </summary>
        public override void OnSelectedColumnChanged()
        {
            if (_lastMarkedSelected != null && _lastMarkedSelected.ColumnName != SelectedColumn)
            {
                _lastMarkedSelected.SelectField(false);
            }

            var model = SelectedItem as ModelVM;

            if (model != null && model.Fields.ContainsKey(SelectedColumn))
            {
                HexRemarkItem = model.Fields[SelectedColumn];
            }
        }


        /// <summary>
        /// Opens a conversation only when a row is selected, its data store has a project state,
        /// and that project's Guid is among ProjectService.Projects. If any check fails, the method
        /// returns silently.
        /// </summary>
        protected virtual void CreateConversationCommand_Executed(EventArgs args)
        {
            var modelVM = SelectedItem as ModelVM;
            if (modelVM == null)
            {
                return;
            }

            var projectState = modelVM.Data.ModelCollection.DataStore.ProjectState;
            if (projectState == null)
            {
                return;
            }

            var project = ProjectService.Projects.Any(p => p.Guid == projectState.Guid);
            if (!project)
            {
                return;
            }

            ConversationService.OpenConversation(modelVM, projectState);
        }

        /// <summary>
        /// Always allows execution; a subclass can override this.
        /// </summary>
        protected virtual bool CreateConversationCommand_CanExecuted(EventArgs args)
        {
            return true;
        }



        /// <summary>
        /// Uses the same selection rule as ExportToEml: all selected rows, or else the current item
        /// alone.
        /// </summary>
        private void ExportJourneys()
        {
            if (ExportJourneyToKmlCommand == null)
            {
                return;
            }
            if (SelectedItems != null && SelectedItems.Count() > 0)
            {
                ExportJourneyToKmlCommand.Execute(SelectedItems);
            }
            else if (SelectedItem != null)
            {
                ExportJourneyToKmlCommand.Execute(new object[] { SelectedItem });
            }
        }
        /// <summary>
        /// Returns on an empty selection and refuses more than 200 rows with a message before
        /// sending anything, so 200 rows are accepted and 201 are not. Each selected location that
        /// is valid and has a blank address is requested once, since TryAdd fails for an Id already
        /// pending and a second click sends nothing new for it. Rows whose data is not an ILocation
        /// are skipped. Results arrive in AddressResultCallBack, with the location Id as the
        /// request id.
        /// </summary>
        private void GetAddressCommand_Executed()
        {
            if (SelectedItems == null || !SelectedItems.Any())
            {
                return;
            }
            if (SelectedItems.Count > 200)
            {
                MessageBox.Show(ResourceService.GetString("LocationAddressMaximumRequestReached"));
                return;
            }
            List<object> temp = SelectedItems.ToList();
            foreach (var model in temp)
            {
                var modelVM = model as ModelVM;
                var location = modelVM.Data as ILocation;
                if (location != null)
                {
                    if (location.IsLocationValid && string.IsNullOrWhiteSpace(location.PositionAddress.Value))
                    {
                        if (_locationRequests.TryAdd(location.Id, location))
                        {
                            _addressService.GetAddress(_pointExtractor.GetLocation(modelVM), AddressResultCallBack, location.Id);
                        }
                    }
                }
            }
        }
        //this is performed on a different thread
        private void AddressResultCallBack(AddressResultArgs args)
        {
            // On failure, the error is traced and logged and the pending entry is not removed, so
            // that location is skipped by later requests until AddressServiceFinishedWork clears
            // the map. On success, the entry is removed and the address is written into the
            // model's PositionAddress. In both cases, while the address rule has not yet
            // succeeded, CheckAddressRule runs on the UI thread through the dispatcher.
            if (args.Exception != null)
            {
                TraceService.Trace(TraceLevel.Error, args.Exception.Message);
                ServiceLog.Error(args.Exception);
            }
            else
            {
                ILocation location;
                if (_locationRequests.TryRemove(args.RequestId, out location))
                {
                    location.PositionAddress.Value = args.Address;
                }
            }
            if (!_isAddressServiceUsed)
            {
                Application.Current.Dispatcher.Invoke(new Action(CheckAddressRule));
            }
        }

        /// <summary>
        /// Runs MapAddressModelColumnRule over the table until one run returns true. After that the
        /// flag stays set, and later calls return at once.
        /// </summary>
        private void CheckAddressRule()
        {
            if (_isAddressServiceUsed)
            {
                return;
            }
            var rule = new MapAddressModelColumnRule() { TableData = _tableData };
            _isAddressServiceUsed = rule.Run();
        }

        /// <summary>
        /// Enabled only when the network is online, the service reports IsAvaliable and offline
        /// maps are off.
        /// </summary>
        private bool GetAddressCommandCanExecute()
        {
            return NetworkService.IsNetworkOnline && _addressService.IsAvaliable && !ServiceManager.Get<IOfflineMapPackageService>().UseOfflineMaps;
        }

        /// <summary>
        /// Checks run in order, and the first failing one excludes the row; items that are not
        /// ModelVM pass once the base filter accepts them. The low-confidence filter removes only
        /// High rows and the high-confidence filter removes only Low rows, so any other value
        /// passes both. Advanced search returns its own verdict, so the map-address and text
        /// filters are skipped in that mode. For a location with a PositionAddress, a map-address
        /// filter decides alone, so with both flags on FilterWithMapAddress answers first. Rows
        /// that are not locations fall through to the text filter, which is lowercased before
        /// ModelVM.Filter.
        /// </summary>
        protected override bool FilterItem(object item)
        {
            if (!base.FilterItem(item))
            {
                return false;
            }

            var modelVM = item as ModelVM;
            if (modelVM == null)
            {
                return true;
            }

            if (!FilterBySelectedState(modelVM.Data))
            {
                return false;
            }

            if (FilterDeleted)
            {
                if (modelVM.Data.Deleted != DeletedState.Deleted)
                {
                    return false;
                }
            }

            if (FilterIsLowConfidence)
            {
                if (modelVM.Data.DecodingConfidence == DecodingConfidence.High)
                {
                    return false;
                }
            }

            if (FilterIsHighConfidence)
            {
                if (modelVM.Data.DecodingConfidence == DecodingConfidence.Low)
                {
                    return false;
                }
            }

            if (FilterHasTranslation)
            {
                if (!TranslationService.IsTranslated(modelVM.Id))
                {
                    return false;
                }
            }

            if (FilterNoTranslation)
            {
                if (TranslationService.IsTranslated(modelVM.Id))
                {
                    return false;
                }
            }

            if (IsAdvancedSearch)
            {
                // Only search fields that have a value count, and a row must satisfy all of them;
                // when no field is filled, every row passes.
                var validFilters = AdditionalSearchFields.Where(sf => sf.HasValue);
                return validFilters.All(f => FilterField(modelVM, f));
            }

            if (FilterWithMapAddress)
            {
                var location = modelVM.Data as ILocation;
                if (location != null && (location.PositionAddress != null))
                {
                    return !String.IsNullOrWhiteSpace(location.PositionAddress.Value);
                }
            }

            if (FilterWithoutMapAddress)
            {
                var location = modelVM.Data as ILocation;
                if (location != null && (location.PositionAddress != null))
                {
                    return String.IsNullOrWhiteSpace(location.PositionAddress.Value);
                }
            }

            if (string.IsNullOrEmpty(Filter))
            {
                return true;
            }

            return modelVM.Filter(Filter.ToLower());
        }
        /// <summary>
        /// Searches the current row's multi-model fields for Filter, passing the two false flags
        /// through to SearchTerm. SearchMatch is set from the first hit of the first field that has
        /// one. Without any hit, SearchMatch keeps its previous value.
        /// </summary>
        private void FilterMultiModelFields()
        {
            if (VirtualDataView.CurrentItem == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(Filter))
            {
                return;
            }
            var multiFields = ((ModelVM)VirtualDataView.CurrentItem).Fields.Where(f => f.Value.Instance is IMultiModelField);
            if (!multiFields.Any())
            {
                return;
            }
            var term = new global::Utils.Search.SearchTerm(Filter, false, false);

            foreach (var field in multiFields)
            {
               var searchMatches = field.Value.Instance.Search(term);
                // ReSharper disable once MergeSequentialChecks
                if (searchMatches.Any())
                {
                    var searchMatch = searchMatches.First();
                    SearchMatch = new WPFSearchMatch(searchMatch.Field.Owner,searchMatch.Field,searchMatch.FieldName,searchMatch.MatchString,searchMatch.Source);
                    return;
                }
            }

        }
        /// <summary>
        /// Picks the check by the concrete search-field type, and unknown types accept the row.
        /// Text fields use ModelVM.Search, date fields pass if any non-null timestamp satisfies the
        /// filter, and attachments are judged by their file names. Booleans are read both as bool?
        /// and as bool, so a field stored either way can match. The enum-based fields test only the
        /// first value that GetValues returns.
        /// </summary>
        protected virtual bool FilterField(ModelVM modelVm, SearchField searchField)
        {
            var textSearchField = searchField as TextSearchField;
            if (textSearchField != null)
            {
                return modelVm.Search(textSearchField.Name, textSearchField.Value);
            }

            var dateTimeSearchField = searchField as DateTimeSearchField;
            if (dateTimeSearchField != null)
            {
                return modelVm.GetValues<TimeStamp>(dateTimeSearchField.Name)
                                    .Where(ts => ts != null)
                                    .Select(ts => ts.Value)
                                    .Any(dateTimeSearchField.Filter);
            }
            var attachmentsSearchField = searchField as AttachmentsSearchField;
            if (attachmentsSearchField != null)
            {
                return attachmentsSearchField.Filter(modelVm.GetValues<global::Data.Models.Attachment>(attachmentsSearchField.Name).Select(a => a.Filename.Value));
            }

            var booleanSearchField = searchField as BooleanSearchField;
            if (booleanSearchField != null)
            {
                return modelVm.GetValues<bool?>(booleanSearchField.Name).Where(ts => ts.HasValue).Any(booleanSearchField.Filter) ||
                    modelVm.GetValues<bool>(booleanSearchField.Name).Cast<bool?>().Any(booleanSearchField.Filter);
            }
            var callTypeSearchField = searchField as CallTypeSearchField;

            if (callTypeSearchField != null)
            {
                return callTypeSearchField.Filter(modelVm.GetValues<CallType>(callTypeSearchField.Name).First());
            }
            var eventStatusSearchField = searchField as EventStatusSearchField;

            if (eventStatusSearchField != null)
            {
                return eventStatusSearchField.Filter(modelVm.GetValues<EventStatus>(eventStatusSearchField.Name).First());
            }
            var eventPrioritySearchField = searchField as EventPrioritySearchField;

            if (eventPrioritySearchField != null)
            {
                return eventPrioritySearchField.Filter(modelVm.GetValues<EventPriority>(eventPrioritySearchField.Name).First());
            }

            var messageStatusSearchField = searchField as MessageStatusSearchField;

            if (messageStatusSearchField != null)
            {
                return messageStatusSearchField.Filter(modelVm.GetValues<MessageStatus>(messageStatusSearchField.Name).First());
            }

            var mailPrioritySearchField = searchField as MailPrioritySearchField;

            if (mailPrioritySearchField != null)
            {
                return mailPrioritySearchField.Filter(modelVm.GetValues<MailPriority>(mailPrioritySearchField.Name).First());
            }

            var repeatDaySearchField = searchField as RepeatDaySearchField;

            if (repeatDaySearchField != null)
            {
                return repeatDaySearchField.Filter(modelVm.GetValues<RepeatDay>(repeatDaySearchField.Name).First());
            }

            var repeatRuleSearchField = searchField as RepeatRuleSearchField;

            if (repeatRuleSearchField != null)
            {
                return repeatRuleSearchField.Filter(modelVm.GetValues<RepeatRule>(repeatRuleSearchField.Name).First());
            }

            var eventClassSearchField = searchField as EventClassSearchField;

            if (eventClassSearchField != null)
            {
                return eventClassSearchField.Filter(modelVm.GetValues<EventClass>(eventClassSearchField.Name).First());
            }

            return true;
        }

        /// <summary>
        /// With no filter active, a jump is always allowed. Otherwise the row is found by reference
        /// to the match item, or for a multi-model field by reference to its owner. A row missing
        /// from the view, or one that FilterItem rejects, makes the caller clear the filter first.
        /// </summary>
        public override TryJumpResultArgs CanSetGridSelection(WPFSearchMatch searchMatch)
        {
            if (!VirtualDataView.Collection.ItemsProvider.IsFiltred)
            {
                return TryJumpResultArgs.Ok;
            }

            //Find the selected item to check whether it has been filtered
            IEnumerable<ModelVM> all = new List<ModelVM>(Enumerable.Cast<ModelVM>(VirtualDataView.Collection));

            var vm = all.FirstOrDefault(
                m => object.ReferenceEquals(m.Data, searchMatch.Item));


            if (vm == null)
            {
                var multiField = searchMatch.Field as IMultiModelField;
                if (multiField != null)
                {
                    vm = all.FirstOrDefault(
                    m => object.ReferenceEquals(m.Data, multiField.Owner));
                }
            }

            if (vm != null)
            {
                var passedFilter = FilterItem(vm);
                if (!passedFilter)
                {
                    return new TryJumpResultArgs(TryJumpResult.CleanFilter);
                }
            }
            else
            {
                return new TryJumpResultArgs(TryJumpResult.CleanFilter);
            }

            return TryJumpResultArgs.Ok;
        }
        /// <summary>
        /// With forceClearFilter, CheckFilteringSelectedItem(null) runs before the base selection,
        /// and the row lookup is the same as in CanSetGridSelection. When the row is found, the
        /// pair matching the match string and source is taken from it, or a new pair is built for
        /// the column. That row becomes the only selection, and the pair is selected and stored in
        /// _lastMarkedSelected for later unmarking. CheckFilteringSelectedItem then gets the row,
        /// or null when none was found, and SearchMatch is set last.
        /// </summary>
        public override void SetGridSelection(WPFSearchMatch searchMatch, bool forceClearFilter)
        {
            if (forceClearFilter)
            {
                CheckFilteringSelectedItem(null);
            }

            base.SetGridSelection(searchMatch, forceClearFilter);

            IEnumerable<ModelVM> all = new List<ModelVM>(Enumerable.Cast<ModelVM>(VirtualDataView.Collection));
            var vm = all.FirstOrDefault(m => object.ReferenceEquals(m.Data, searchMatch.Item));
            if (vm == null)
            {
                var multiField = searchMatch.Field as IMultiModelField;
                if (multiField != null)
                {
                    vm = all.FirstOrDefault(m => object.ReferenceEquals(m.Data, multiField.Owner));
                }
            }
            if (vm != null)
            {
                // find the field and select him
                var selectedPair = vm.GetSelected(searchMatch.MatchString, searchMatch.Source);
                if (selectedPair == null)
                {
                    selectedPair = new SelectedModelFieldVM() { ColumnName = searchMatch.FieldName };
                }
                // The column name is set even on a pair returned by GetSelected, so the pair
                // always names the match's field.
                selectedPair.ColumnName = searchMatch.FieldName;
                selectedPair.Item = vm;
                SelectedItems.Clear();
                SelectedItems.Add(vm);
                SetCurrentItem(vm, searchMatch.FieldName);
                selectedPair.Select(true);
                _lastMarkedSelected = selectedPair;
            }

            CheckFilteringSelectedItem(vm);

            SearchMatch = searchMatch;
        }

        /// <summary>
        /// This method and the two report methods below it hand the work to ModelDataProvider.
        /// </summary>
        protected override int GetExcludedCount()
        {
            return ModelItemsProvider.GetExcludedCount();
        }

        protected override void SelectAllForReport()
        {
            ModelItemsProvider.SelectAllForReport();
        }

        protected override void ExcludeAllFromReport()
        {
            ModelItemsProvider.ExcludeAllFromReport();
        }

        protected override List<Logic.Services.Reports.SortTableViewDescription> GetSortFromManager()
        {
            string modelNameForSort = null;
            // The sort key is the first tag when tags exist, otherwise the category's property
            // name, otherwise null. The model type is read from the first row; an empty table
            // falls back to its declared data type.
            string propNameForSort = _tableData.Tags == null ? (_tableData.Category == null ? null : _tableData.Category.PropertyName) : _tableData.Tags.FirstOrDefault();
            var firstVm = _tableData.Data.Cast<ModelVM>().FirstOrDefault();
            Type modelType = firstVm != null ? firstVm.Data.GetType() : _tableData.DataType;

            modelNameForSort = _tableData.Category == null ? null : _tableData.Category.CategoryCaption;
            // The sort key is the project, model type, category caption and property name;
            // UpdateSortManager writes under the same key.
            return SortManager.GetSortDescriptions(ProjectGuid, modelType, modelNameForSort, propNameForSort);
        }

        /// <summary>
        /// Removes any description for the field, then adds one with the new direction. The key
        /// parts are derived as in GetSortFromManager.
        /// </summary>
        protected override void UpdateSortManager(GridSortEventArgs args)
        {
            var firstVm = _tableData.Data.Cast<ModelVM>().FirstOrDefault();
            Type modelType = firstVm != null ? firstVm.Data.GetType() : _tableData.DataType;
            string propNameForSort = _tableData.Tags == null ? (_tableData.Category == null ? null : _tableData.Category.PropertyName) : _tableData.Tags.FirstOrDefault();
            string modelNameForSort = _tableData.Category == null ? null : _tableData.Category.CategoryCaption;
            SortManager.RemoveSortDescription(ProjectGuid, modelType, args.FieldName, modelNameForSort, propNameForSort);
            SortManager.AddSortDescription(ProjectGuid, modelType, args.FieldName, args.Direction.ToString(),modelNameForSort, propNameForSort);
        }

        /// <summary>
        /// Skipped when the grid is inactive or disposed. Each row is refreshed, and SelectedItem
        /// is announced again so bindings on the selected row read the new values.
        /// </summary>
        protected override void OnTranslationChanged(TranslationChangedEventArgs e)
        {
            base.OnTranslationChanged(e);
            if (!IsActivated || IsDisposed)
            {
                return;
            }
            foreach (ModelVM modelVm in _tableData.Data.Cast<ModelVM>())
            {
                modelVm.Refresh();
            }
            OnPropertyChanged("SelectedItem");
        }

        /// <summary>
        /// Returns the answer of BookmarkExclusionManager.IsExcluded for the item.
        /// </summary>
        protected override bool IsItemBookMarked(object item)
        {
            return BookmarkExclusionManager.IsExcluded(item);
        }


        /// <summary>
        /// Runs base disposal first. Only when disposing is true, it then detaches the handlers
        /// attached in the constructor, and disposes and clears the hex timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (_addressService != null)
                {
                    _addressService.FinishedWork -= AddressServiceFinishedWork;
                }
                if (_hexRemarkTimer != null)
                {
                    _hexRemarkTimer.Dispose();
                    _hexRemarkTimer = null;
                }
                ConfigurationSettings.ViewModels.ConfigurationHelper.ViewsConfiguration.PropertyChanged -= ViewsConfigurationPropertyChanged;
                RecoveryManager.SessionLoaded -= SessionManageSessionLoaded;
            }
        }
    }
}
