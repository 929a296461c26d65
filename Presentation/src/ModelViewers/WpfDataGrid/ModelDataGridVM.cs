/*
 * Shows model records in a paged, virtualized data grid: each raw model is turned into a ModelVM
 * by WrapModel, and the items provider calls Load and Unload on those wrappers as they enter and
 * leave pages. Selection and column changes set HexRemarkItem, which restarts a 500 ms timer; when
 * the timer fires, the current field or model is sent to the UI thread and its hex contents are
 * appended to the project's document, while a left double-click does the same at once. The filter
 * chains the base filter, selection state, deleted state and either typed advanced-search fields
 * or a lowercased free-text match. Initialize picks the export context-menu entry and the
 * conversation and bookmark buttons from the type of the first item in the view. Sort descriptions
 * are saved and read back under a key of project, model type, category caption and tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.Windows;
using System.Windows.Media;
using Zalvetor.Common.UI.WPF.ModelPresenter;
using Data;
using Data.Conversation;
using Data.Fields;
using Data.Files;
using Data.Models;
using Data.Models.Calendar;
using Data.Models.LocationModels;
using Data.Models.TelephonyModels;
using Helpers;
using Infrastructure;
using Presentation.DataControllers;
using Presentation.Services.ConversationService;
using Utils.Types;
using WPFComponents.DataVirtualization;
using WPFComponents.ImageTable;
using WPFComponents.ImageTable.AdvancedSearch;
using WPFComponents.ModelPresenter;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels;
using WPFComponents.WPFGrid;
using Logic.Services.Project;
using System.Threading;
using Logic.Services.Reports;
using Zalvetor.Helpers.Extensions;
using Presentation.Services.Document;

namespace Presentation.ModelViewers.WpfDataGrid
{
    public class ModelDataGridVM : WpfDataGridVM
    {
        /// <summary>
        /// Guards _hexRemarkItem, because the timer's Elapsed handler reads it on a thread-pool
        /// thread while selection changes write it on the UI thread.
        /// </summary>
        private readonly object _hexRemarkItemSync = new object();
        /// <summary>
        /// AutoReset keeps its default of true, so the timer would fire every 500 ms;
        /// MarkFieldInHex and MarkModelInHex stop it as their first step, so it fires once per
        /// change.
        /// </summary>
        private readonly System.Timers.Timer _hexRemarkTimer;
        private bool _showCreateConversationButton;
        /// <summary>
        /// The field highlight placed by SetGridSelection, kept so it can be unmarked when the
        /// selected row or column moves away from it.
        /// </summary>
        protected SelectedModelFieldVM _lastMarkedSelected;
        /// <summary>
        /// A FieldVM or ModelVM whose hex output is pending; the timer handler ignores any other
        /// value, including null.
        /// </summary>
        private object _hexRemarkItem;
        private ICommand _exportItemToEmlCommand;
        private ICommand _exportLocationsCommand;
        private ICommand _exportJourneyCommand;

        public ModelDataGridVM()
        {
            ShowRightPaneButton = true;
            // Each new HexRemarkItem restarts this countdown, so during fast scrolling only the
            // item still selected 500 ms after the last change is shown.
            _hexRemarkTimer = new System.Timers.Timer(500);
            _hexRemarkTimer.Elapsed += HexRemarkTimer_Elapsed;
            ShowBookmarkButtons = true;
        }

        /// <summary>
        /// Reads the item once under the lock, then Dispatcher.Invoke blocks this pool thread until
        /// the Mark method has finished on the UI thread.
        /// </summary>
        private void HexRemarkTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            object item = null;
            item = HexRemarkItem;

            if (item is FieldVM)
            {
                var field = item as FieldVM;
                Application.Current.Dispatcher.Invoke(new Action<IField>(MarkFieldInHex),
                        field.Instance);
            }
            else if (item is ModelVM)
            {
                    var model = item as ModelVM;
                    Application.Current.Dispatcher.Invoke(new Action<Model>(MarkModelInHex),
                        model.Data);
                
            }
         }

        public ICommand ViewerMouseDownCommand { get; protected set; }

        public ICommand CreateConversationCommand { get; protected set; }

        public bool ShowCreateConversationButton
        {
            get { return _showCreateConversationButton; }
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
        /// The cast holds only while ItemsProvider comes from GetItemsProvider; any other provider
        /// type throws InvalidCastException.
        /// </summary>
        protected ModelDataProvider ModelItemsProvider
        {
            get { return (ModelDataProvider)ItemsProvider; }
        }

        /// <summary>
        /// Assigning the reference already stored does nothing, so it does not delay the pending
        /// output; a new value stops and restarts the timer, resetting the full 500 ms.
        /// </summary>
        public object HexRemarkItem
        {
            get { lock (_hexRemarkItemSync) { return _hexRemarkItem; } }

            set
            {
                lock (_hexRemarkItemSync)
                    if (!ReferenceEquals(_hexRemarkItem, value))
                    {
                        _hexRemarkItem = value;
                        _hexRemarkTimer.Stop();
                        _hexRemarkTimer.Start();
                    }
            }
        }

        protected override Func<object, object> GetAddCallBackFunc()
        {
            return WrapModel;
        }

        /// <summary>
        /// The "as" cast sends any object that is not a Model to the factory as null.
        /// </summary>
        protected virtual object WrapModel(object model)
        {
            return FactoryVM.ModelVMFactory.WrapModel(model as Model);
        }

        /// <summary>
        /// Mail export needs the exact type Email, MMS or SMS, so subclasses do not count, whereas
        /// the location and journey checks use "as" and also accept subclasses; a null view model
        /// leaves all three flags unchanged.
        /// </summary>
        private void InitializeMenuButtons(ModelVM modelVm)
        {
            if (modelVm != null)
            {
                var type = ((ModelVM)modelVm).Data.GetType();
                ShowExportMailButton = type == typeof(Email) || type == typeof(MMS) || type == typeof(SMS);
                ShowExportLocationsButton = ((Model)((ModelVM)modelVm).Data as Location != null);
                ShowExportJourneysButton = ((Model)((ModelVM)modelVm).Data as Journey != null);
            }
        }

        /// <summary>
        /// At most one export entry is added, checked in the order mail, journeys, locations;
        /// nothing is added when the menu opens without a current item.
        /// </summary>
        protected override void GridContextMenuIsOpening(MenuEventArgs args)
        {
            base.GridContextMenuIsOpening(args);
            if(args.CurrentItem == null)
                return;

            if (ShowExportMailButton)
            {
                args.MenuItems.Add( new ContextMenuItemVM(Common.Resources.ResourceService.GetString("ExportEmailToFileExportToFiles"),
                    _exportItemToEmlCommand, null));
                return;
            }

            if (ShowExportJourneysButton)
            {
                args.MenuItems.Add(new ContextMenuItemVM(Common.Resources.ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"),
                    _exportJourneyCommand, null));
                return;
            }

            if (ShowExportLocationsButton)
            {
                args.MenuItems.Add(new ContextMenuItemVM(Common.Resources.ResourceService.GetString("ExportLocationToKmlProgressDialogTitle"),
                    _exportLocationsCommand, null));
            }
        }

        /// <summary>
        /// Only the first item of the view sets the buttons. An empty view leaves the export flags
        /// at their earlier values and hides the conversation button. Bookmarks are hidden when the
        /// first item's exact type is CarvedString, or when the table's declared type is
        /// CarvedString or derives from it.
        /// </summary>
        public override void Initialize(object param)
        {
            base.Initialize(param);

            bool showCreateConversation = false;
            
            var enumerator = VirtualDataView.Collection.GetEnumerator();
            if (enumerator.MoveNext())
            {
                var modelVm = enumerator.Current as ModelVM;
                InitializeMenuButtons(modelVm);
                if (modelVm != null)
                {
                    // Only the type's short Name is compared, so a same-named type from any
                    // namespace also enables the button.
                    showCreateConversation = IsSupportConversationView(((ModelVM)modelVm).Data.GetType().Name);
                    if (((ModelVM)modelVm).Data.GetType() == typeof(CarvedString))
                        ShowBookmarkButtons = false;
                }
            }
            ShowCreateConversationButton = showCreateConversation;
            if( typeof(CarvedString).IsAssignableFrom(_tableData.DataType) )
                ShowBookmarkButtons = false;
        }

        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            CreateConversationCommand = new ActionCommand<GridSortEventArgs>(
                CreateConversationCommand_Executed, CreateConversationCommand_CanExecuted);
            ViewerMouseDownCommand = new ActionCommand<MouseButtonEventArgs>(ViewerMouseDownCommand_Executed);
            _exportItemToEmlCommand = new ActionCommand(ExportToEml);
            _exportJourneyCommand = new ActionCommand(ExportJourneys);
            _exportLocationsCommand = new ActionCommand(ExportLocations);
        }

        /// <summary>
        /// A non-empty multi-selection is exported as a whole; otherwise the single SelectedItem is
        /// wrapped in a one-element array, and nothing runs when neither is set or when no command
        /// is assigned. ExportJourneys and ExportToEml follow the same pattern.
        /// </summary>
        private void ExportLocations()
        {
            if (ExportLocationToKmlCommand == null)
                return;

            if (SelectedItems != null && SelectedItems.Count() > 0)
            {
                ExportLocationToKmlCommand.Execute(SelectedItems);
                return;
            }

            if (SelectedItem != null)
            {
                ExportLocationToKmlCommand.Execute(new[] { SelectedItem });
            }
        }

        private void ExportJourneys()
        {
            if (ExportJourneyToKmlCommand == null)
                return;

            if (SelectedItems != null && SelectedItems.Count() > 0)
            {
                ExportJourneyToKmlCommand.Execute(SelectedItems);
                return;
            }

            if (SelectedItem != null)
            {
                ExportJourneyToKmlCommand.Execute(new[] { SelectedItem });
            }
        }

        private void ExportToEml()
        {
            if(ExportMailToFileCommand == null)
                return;

            if (SelectedItems != null && SelectedItems.Count() > 0)
            {
                ExportMailToFileCommand.Execute(SelectedItems);
                return;
            }

            if (SelectedItem != null)
            {
                ExportMailToFileCommand.Execute(new[] { SelectedItem });
            }
        }

        /// <summary>
        /// The provider gets a list snapshot of the table data and raises page events, so Load and
        /// Unload on each ModelVM follow the paging of the virtual view.
        /// </summary>
        protected override ISelectableItemsProvider GetItemsProvider()
        {
            var provider = new ModelDataProvider(_tableData.Data.Cast<object>().ToList(), SortHandler, FilterItem, null);
            provider.ItemAddedToPage += ItemsProvider_ItemAddedToPage;
            provider.ItemRemovedFromPage += ItemsProvider_ItemRemovedFromPage;
            
            return provider;
        }

        private void ItemsProvider_ItemRemovedFromPage(ModelVM item)
        {
            item.Unload();
        }

        private void ItemsProvider_ItemAddedToPage(ModelVM item)
        {
            item.Load();
        }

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
        /// The first item decides every field's type, and First throws InvalidOperationException on
        /// an empty table.
        /// </summary>
        protected override System.Type GetFieldType(string name)
        {
            var vm = _tableData.Data.Cast<ModelVM>().First();
            return vm.GetFieldType(name);
        }

        /// <summary>
        /// Reacts only to a left double-click. A click inside a TextBoxView climbs the visual tree
        /// to the nearest ancestor whose type name contains "TextBox", so the attached data is read
        /// from the enclosing text box and not from its inner view. Fields are tested before
        /// models, and the output appears at once without the timer delay.
        /// </summary>
        private void ViewerMouseDownCommand_Executed(MouseButtonEventArgs args)
        {
            if (args.ClickCount == 2 && args.ChangedButton == MouseButton.Left)
            {
                var source = args.OriginalSource as DependencyObject;
                if (source != null)
                {
                    if (source.GetType().Name == "TextBoxView")
                    {
                        do
                        {
                            source = VisualTreeHelper.GetParent(source);
                        }
                        while (source != null && !source.GetType().Name.Contains("TextBox"));
                    }

                    if (source == null)
                        return;

                    var data = ExtraDataPlacer.GetData(source);
                    if (data == null)
                        return;

                    if (data is IField)
                    {
                        MarkFieldInHex(data as IField);
                        return;
                    }

                    if (data is Model)
                    {
                        MarkModelInHex(data as Model);
                    }
                }
            }
        }

        /// <summary>
        /// Stopping the timer first keeps a pending tick from appending the same data again.
        /// Nothing is appended after disposal, or when there is neither a view nor a selected item.
        /// </summary>
        private void MarkFieldInHex(IField field)
        {
            _hexRemarkTimer.Stop();
                
            if (IsDisposed || (VirtualDataView == null && SelectedItem == null))
                return;

            DocumentService.AppendData(ModelsController.GetDataContents(field, -1, DisplayMethod.Hex), ProjectGuid);
        }

        private void MarkModelInHex(Model model)
        {
            _hexRemarkTimer.Stop();

            if (IsDisposed || (VirtualDataView == null && SelectedItem == null))
                return;

            DocumentService.AppendData(ModelsController.GetDataContents(model, DisplayMethod.Hex), ProjectGuid);
        }

        /// <summary>
        /// Leaving the row that holds the search highlight unmarks it; the new row is then queued
        /// for delayed hex output.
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
        }

        /// <summary>
        /// Copies the grid's selection state onto the ModelVM so its own IsSelected follows the
        /// grid.
        /// </summary>
        protected override void OnSelectItem(object item, bool select)
        {
            base.OnSelectItem(item, select);

            var coreItem = item as ModelVM;
            if (coreItem != null)
                coreItem.IsSelected = select;
        }

        /// <summary>
        /// A different column clears only the field highlight and keeps _lastMarkedSelected. If the
        /// selected row has a field for the new column, that field replaces the row in
        /// HexRemarkItem, so the delayed output shows the field.
        /// </summary>
        public override void OnSelectedColumnChanged()
        {
            if (_lastMarkedSelected != null && _lastMarkedSelected.ColumnName != SelectedColumn)
                _lastMarkedSelected.SelectField(false);

            var item = SelectedItem as ModelVM;
            if (item != null && item.Fields.ContainsKey(SelectedColumn))
            {
                HexRemarkItem = item.Fields[SelectedColumn];
            }
        }

        /// <summary>
        /// Opens a conversation only when the selected row's project state exists and its Guid
        /// matches an open project; a null conversation model from the service ends the call
        /// without opening anything.
        /// </summary>
        protected virtual void CreateConversationCommand_Executed(EventArgs args)
        {
            var item = SelectedItem as ModelVM;
            if (item == null)
                return;
            var projectState = item.Data.ModelCollection.DataStore.ProjectState;
            if (projectState == null)
                return;
            if (!ProjectService.Projects.Any(p => p.Guid == projectState.Guid))
                return;

            var conversationModel = ConversationService.GetConversationItems(item.Data, projectState);
            if (conversationModel == null)
                return;

            var document = new ConversationService.ConversationDocument("ConversationData", conversationModel);
            ConversationService.OpenConversation(document, projectState);
        }

        protected virtual bool CreateConversationCommand_CanExecuted(EventArgs args)
        {
            return true;
        }

        /// <summary>
        /// The checks run in order and the first failure rejects the item. In advanced mode the
        /// free-text Filter is ignored, and only fields with a value must match. For example, with
        /// zero valued fields All returns true, so every item passes. The cast throws for items
        /// that are not a ModelVM.
        /// </summary>
        protected override bool FilterItem(object item)
        {
            if (!base.FilterItem(item))
                return false;

            var vm = (ModelVM)item;

            if (!FilterBySelectedState(vm.Data))
                return false;

            if (FilterDeleted && vm.Data.Deleted != DeletedState.Intact)
                return false;

            if (IsAdvancedSearch)
            {
                return AdditionalSearchFields.Where(sf => sf.HasValue).All(sf => FilterField(vm, sf));
            }

            return string.IsNullOrEmpty(Filter) || vm.Filter(Filter.ToLower());
        }

        /// <summary>
        /// Each search-field type reads the model's values by field name. Text uses ModelVM.Search.
        /// Dates match if any non-null timestamp passes. Attachments pass their file names.
        /// Booleans check both nullable and plain values. Each enum-style field tests only the
        /// first value, and First throws when the model has none. Any unknown field type passes.
        /// </summary>
        protected virtual bool FilterField(ModelVM modelVm, SearchField searchField)
        {
            if (searchField is TextSearchField)
            {
                return modelVm.Search(searchField.Name, ((TextSearchField) searchField).Value);
            }
            if (searchField is DateTimeSearchField)
            {
                return
                    modelVm.GetValues<TimeStamp>(searchField.Name).Where(ts => ts != null).Select(ts => ts.Value).Any(((DateTimeSearchField)searchField).Filter);
            }
            if (searchField is AttachmentsSearchField)
            {
                return ((AttachmentsSearchField)searchField).Filter(modelVm.GetValues<Attachment>(searchField.Name).Select(a => a.Filename.Value));
            }
            if (searchField is BooleanSearchField)
            {
                return modelVm.GetValues<bool?>(searchField.Name).Where(ts => ts.HasValue).Any(((BooleanSearchField)searchField).Filter) ||
                       modelVm.GetValues<bool>(searchField.Name).Cast<bool?>().Any(((BooleanSearchField)searchField).Filter);
            }
            if (searchField is CallTypeSearchField)
            {
                return ((CallTypeSearchField)searchField).Filter(modelVm.GetValues<CallType>(searchField.Name).First());
            }
            if (searchField is EventStatusSearchField)
            {
                return ((EventStatusSearchField)searchField).Filter(modelVm.GetValues<EventStatus>(searchField.Name).First());
            }
            if (searchField is EventPrioritySearchField)
            {
                return ((EventPrioritySearchField)searchField).Filter(modelVm.GetValues<EventPriority>(searchField.Name).First());
            }
            if (searchField is MessageStatusSearchField)
            {
                return ((MessageStatusSearchField)searchField).Filter(modelVm.GetValues<MessageStatus>(searchField.Name).First());
            }
            if (searchField is MailPrioritySearchField)
            {
                return ((MailPrioritySearchField)searchField).Filter(modelVm.GetValues<System.Net.Mail.MailPriority>(searchField.Name).First());
            }
            if (searchField is RepeatDaySearchField)
            {
                return ((RepeatDaySearchField)searchField).Filter(modelVm.GetValues<RepeatDay>(searchField.Name).First());
            }
            if (searchField is RepeatRuleSearchField)
            {
                return ((RepeatRuleSearchField)searchField).Filter(modelVm.GetValues<RepeatRule>(searchField.Name).First());
            }
            if (searchField is EventClassSearchField)
            {
                return ((EventClassSearchField)searchField).Filter(modelVm.GetValues<EventClass>(searchField.Name).First());
            }

            return true;
        }

        /// <summary>
        /// Finds the grid row whose wrapped model is the match's item, by reference. It reuses the
        /// matched field selection or creates one for the field name, clears any multi-selection,
        /// makes the row current at that field, highlights it and stores it for later unmarking.
        /// </summary>
        public override void SetGridSelection(WPFSearchMatch searchMatch)
        {
            base.SetGridSelection(searchMatch);

            var match = _tableData.Data.Cast<ModelVM>().FirstOrDefault(m => ReferenceEquals(m.Data, searchMatch.Item));

            if (match == null)
                return;

            var sfv = match.GetSelected(searchMatch.MatchString, searchMatch.Source) ?? new SelectedModelFieldVM{ColumnName = searchMatch.FieldName};
            sfv.ColumnName = searchMatch.FieldName;
            sfv.Item = match;
            SelectedItems.Clear();
            SetCurrentItem(match, searchMatch.FieldName);
            sfv.Select(true);
            _lastMarkedSelected = sfv;
        }

        protected override void SelectAllForReport()
        {
            ModelItemsProvider.SelectAllForReport();
        }

        protected override void ExcludeAllFromReport()
        {
            ModelItemsProvider.ExcludeAllFromReport();
        }

        protected override List<SortTableViewDescription> GetSortFromManager()
        {
            string category;
            // The first tag wins over the category's property name; a non-null but empty Tags list
            // gives null, not the property name.
            string catName = _tableData.Tags != null ? _tableData.Tags.FirstOrDefault() : (_tableData.Category != null ? _tableData.Category.PropertyName : null);
            // An empty table falls back to its declared data type.
            // The sort key is the tuple of project, model type, category caption and tag or
            // category property name.
            var firstVm = _tableData.Data.Cast<ModelVM>().FirstOrDefault();
            Type type = firstVm != null ? firstVm.Data.GetType() : _tableData.DataType;
            category = _tableData.Category != null ? _tableData.Category.CategoryCaption : null;
            return SortManager.GetSortDescriptions(ProjectGuid, type, category, catName);
        }

        /// <summary>
        /// Removes the field's entry, then adds it with the new direction, under a key built like
        /// the one in GetSortFromManager. Both methods must derive type, category and tag the same
        /// way, or saved sorts will not be read back.
        /// </summary>
        protected override void UpdateSortManager(GridSortEventArgs args)
        {
            var firstVm = _tableData.Data.Cast<ModelVM>().FirstOrDefault();
            Type type = firstVm != null ? firstVm.Data.GetType() : _tableData.DataType;
            string catName = _tableData.Tags != null ? _tableData.Tags.FirstOrDefault() : (_tableData.Category != null ? _tableData.Category.PropertyName : null);
            string category = _tableData.Category != null ? _tableData.Category.CategoryCaption : null;
            SortManager.RemoveSortDescription(ProjectGuid, type, args.FieldName, category, catName);
            SortManager.AddSortDescription(ProjectGuid, type, args.FieldName, args.Direction.ToString(), category, catName);
        }

        /// <summary>
        /// An item counts as bookmarked when BookmarkExclusionManager reports it as excluded.
        /// </summary>
        protected override bool IsItemBookMarked(object item)
        {
            return BookmarkExclusionManager.IsExcluded(item);
        }
    }
}
