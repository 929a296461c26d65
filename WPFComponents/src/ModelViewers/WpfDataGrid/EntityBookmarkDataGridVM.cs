/*
 * Presents a project's entity bookmarks in a virtualized WPF data grid and lets the user edit or
 * delete them. Edit and delete arrive either through BookmarkOperationCommand or through
 * CtrlBPresses, and both paths end in BookmarkOperations. Rows are shown through an
 * ExcludeItemsProvider built over a copy of the table data, and FilterItem supplies both
 * plain-text and advanced search. After Initialize registers the view model with
 * BookmarkExclusionManager, exclusion-change events add or remove rows, rewrite the work item's
 * title count and renumber the rows. Dispose unregisters that listener.
 */
namespace WPFComponents.ModelViewers.WpfDataGrid
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using ICommand = System.Windows.Input.ICommand;

    using WPFComponents.Utils.MVVM;
    using WPFComponents.WPFGrid;
    using WPFComponents.Core;
    using WPFComponents.DataVirtualization;
    using WPFComponents.ImageTable.AdvancedSearch;
    using WPFComponents.EntityBookmarkWindow;
    using WPFComponents.Workspace;
    using WPFComponents.Utils;

    using Data;
    using System.Windows;
    using Logic.Services.Reports;
    using global::Utils.Collections;
    using Logic.Services.Project;
    using global::Services.Messages;
    using MessageInput = global::Services.Messages.MessageInput;
    using MessageResponse = global::Services.Messages.MessageResponse;
    using WPFComponents.DataDisplay;
    using Common.Resources;

    /// <summary>
    /// EntityBookmarkDataGridVM
    /// </summary>
    public class EntityBookmarkDataGridVM : WpfDataGridVM, IWeakEventListener
    {
        #region Fields

        /// <summary>
        /// Project whose EntityBookmarks collection loses the deleted bookmarks; when it is null,
        /// BookmarkOperations stops right after its selection checks.
        /// </summary>
        private ProjectState _project;
        /// <summary>
        /// Cast to DockContainerWorkItem in OnBookmarkedChanged so the title can be rewritten, so
        /// any other IWorkItem type makes that cast throw.
        /// </summary>
        private readonly IWorkItem _workItem;
        private bool _showBookmarkOperationsButtons;

        #endregion Fields

        #region Properties

        public bool ShowBookmarkOperationsButtons
        {
            get
            {
                return _showBookmarkOperationsButtons;
            }
            set
            {
                // Raises PropertyChanged only when the value really changes.
                if (_showBookmarkOperationsButtons == value)
                {
                    return;
                }

                _showBookmarkOperationsButtons = value;
                OnPropertyChanged("ShowBookmarkOperationsButtons");
            }
        }

        #endregion Properties

        #region Construction

        public EntityBookmarkDataGridVM(IWorkItem workItem, ProjectState project)
            : base()
        {
            _project = project;
            _workItem = workItem;
            // This is a different flag from ShowBookmarkButtons, which Initialize sets to false.
            ShowBookmarkOperationsButtons = true;
        }


        #endregion Construction

        #region Commands

        #region Methods
        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            // The command parameter picks the operation, and the can-execute check is evaluated
            // against the current SelectedItems.
            BookmarkOperationCommand = new ActionCommand<BookmarkCommandStatus>(BookmarkOperationCommand_Executed,
                BookmarkOperationCommand_CanExecuted);

        }

        #region Commands

        public ICommand BookmarkOperationCommand { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// The as-cast yields null if ItemsProvider is some other type; GetItemsProvider below
        /// always supplies an ExcludeItemsProvider.
        /// </summary>
        protected WPFComponents.DataVirtualization.ExcludeItemsProvider<object> ExcludeItemsProvider { get { return this.ItemsProvider as WPFComponents.DataVirtualization.ExcludeItemsProvider<object>; } }



        protected void BookmarkOperationCommand_Executed(BookmarkCommandStatus status)
        {
            BookmarkOperations(status);
        }

        /// <summary>
        /// Delete needs at least one selected row and every other status needs exactly one; with
        /// three rows selected, Delete is enabled and Edit is disabled.
        /// </summary>
        private bool BookmarkOperationCommand_CanExecuted(BookmarkCommandStatus arg)
        {
            if (SelectedItems == null)
            {
                return false;
            }

            if (arg == BookmarkCommandStatus.Delete)
            {
                return SelectedItems.Count > 0;
            }

            return SelectedItems.Count == 1;
        }

        private void BookmarkOperations(BookmarkCommandStatus commandStatus)
        {
            // Takes a snapshot of the selection so the delete loop runs over a fixed list; Cast
            // throws if any selected item is not an EntityBookmark.
            List<EntityBookmark> bookmarks = new List<EntityBookmark>(SelectedItems.Cast<EntityBookmark>());

            if (!bookmarks.Any())
            {
                return;
            }

            // Repeated here because CtrlBPresses reaches this method without going through the
            // command's can-execute check.
            if (commandStatus == BookmarkCommandStatus.Edit && bookmarks.Count() > 1)
            {
                MessageService.Show(ResourceService.GetString("EntityBookmarkPleaseSelectOneRecord"), string.Empty,
                    MessageInput.Ok, MessageType.Warning);
                return;
            }

            if (_project == null)
            {
                return;
            }

            switch (commandStatus)
            {
                case BookmarkCommandStatus.Delete:
                    // The confirmation text gets the number of selected bookmarks formatted into
                    // it, and nothing changes unless the user answers Yes.
                    if (MessageService.Show(
                    string.Format(ResourceService.GetString("EntityBookmarkDoYouWantToDelete"), bookmarks.Count()),
                    ResourceService.GetString("EntityBookmarkUnbookmark"), MessageInput.YesNo, MessageType.Warning) ==
                    MessageResponse.Yes)
                    {
                        foreach (EntityBookmark bookmark in bookmarks)
                        {
                            // For each bookmark, the entity's exclusion flag is cleared first, and
                            // then the bookmark is removed from the project's collection.
                            BookmarkExclusionManager.SetExcluded(bookmark.Entity, false);
                            _project.EntityBookmarks.Remove(bookmark);
                        }
                    }
                    break;

                case BookmarkCommandStatus.Edit:
                    // Edit acts on SelectedItem, not on the snapshot list; if that is not an
                    // EntityBookmark, nothing happens.
                    EntityBookmark entityBookmark = SelectedItem as EntityBookmark;

                    if (entityBookmark == null)
                    {
                        return;
                    }

                    EntityBookmarkWindow bookmarkWindow = new EntityBookmarkWindow(entityBookmark.Entity, false);
                    WorkspaceManager.SetMainFormAsOwner(bookmarkWindow);
                    // ShowDialog returns a nullable bool, so only an explicit true applies the
                    // edit; false and null both discard it.
                    var ok = bookmarkWindow.ShowDialog();

                    if (ok == true)
                    {
                        EditBookmark(bookmarkWindow.Name, bookmarkWindow.Description, bookmarkWindow.LastModifiedDate, entityBookmark);
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends the status straight to BookmarkOperations, which makes its internal checks the
        /// only guard on this path.
        /// </summary>
        protected override void CtrlBPresses(BookmarkCommandStatus status)
        {
            BookmarkOperations(status);
        }

        #endregion

        #endregion


        #endregion

        #region Methods

        #region Filtering

        /// <summary>
        /// Runs the base filter first and then the selected-state filter; the cast throws for any
        /// item that is not an EntityBookmark.
        /// </summary>
        protected override bool FilterItem(object item)
        {
            if (!base.FilterItem(item))
            {
                return false;
            }

            EntityBookmark wrapper = (EntityBookmark)item;

            if (FilterBySelectedState(item))
            {
                // Both sides are lowercased by GetValue, so the match ignores case: a filter of
                // "Rep" becomes "rep" and matches the name "Monthly Report". Dates are matched on
                // their ToString text.
                string value = GetValue(this.Filter);

                if (IsAdvancedSearch == false)
                {
                    return (string.IsNullOrEmpty(value)) // An empty filter lets every item through
                            ||
                            ((GetValue(wrapper.Name).Contains(value) ||
                                 GetValue(wrapper.CreationDate).Contains(value) ||
                                 GetValue(wrapper.LastModifiedDate).Contains(value) ||
                                 GetValue(wrapper.EntityTypeName).Contains(value) ||
                                 GetValue(wrapper.Description).Contains(value)
                                ));
                }

                // Advanced search combines every field that has a value with AND. Type and
                // Description are lowercased first, but Name is passed as it is. A date field
                // passes when the bookmark's date is null; for example, a CreationDate field with
                // a null date falls through to the last clause, where Name != "LastModifiedDate"
                // is true. A field with any other name also passes.
                return AdditionalSearchFields.Where(sf => sf.HasValue)
                                            .All(f => f.Name == "Type" ? ((TextSearchField)f).Filter(GetValue(wrapper.EntityTypeName)) :
                                                     (f.Name == "Name" ? ((TextSearchField)f).Filter(wrapper.Name) :
                                                     (f.Name == "Description" ? ((TextSearchField)f).Filter(GetValue(wrapper.Description)) :
                                                     (f.Name == "CreationDate" && wrapper.CreationDate != null ? ((DateTimeSearchField)f).Filter(wrapper.CreationDate.Value) :
                                                     (f.Name != "LastModifiedDate" || wrapper.LastModifiedDate == null || ((DateTimeSearchField)f).Filter(wrapper.LastModifiedDate.Value))))));


            }

            // Items that fail the selected-state check are hidden whatever the text filter says.
            return false;
        }

        /// <summary>
        /// Maps null to an empty string so the Contains calls above never receive null; ToLower
        /// uses the current culture.
        /// </summary>
        private string GetValue(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString().ToLower();
        }

        #endregion

        #region IWorkItem

        public override void Initialize(object param)
        {
            base.Initialize(param);

            // Registering here is what routes exclusion changes to ReceiveWeakEvent; Dispose
            // undoes it.
            BookmarkExclusionManager.RegisterWeakEvent(this);
            ShowBookmarkButtons = false;
        }

        #endregion


        #region Virtualization

        protected override ISelectableItemsProvider GetItemsProvider()
        {
            // The provider works on a list copied from _tableData.Data and uses SortHandler for
            // sorting and FilterItem for visibility.
            return new ExcludeItemsProvider<object>(_tableData.Data.Cast<object>().ToList(), SortHandler, FilterItem);
        }

        /// <summary>
        /// This method and the next two delegate to the provider and would throw a
        /// NullReferenceException if ExcludeItemsProvider were null.
        /// </summary>
        protected override void ExcludeAllFromReport()
        {
            ExcludeItemsProvider.ExcludeAllFromReport();
        }

        protected override void SelectAllForReport()
        {
            ExcludeItemsProvider.SelectAllForReport();
        }

        protected override int GetExcludedCount()
        {
            return ExcludeItemsProvider.GetExcludedCount();
        }

        protected override Func<object, Object> GetAddCallBackFunc()
        {
            // Rows that are added keep their identity, because the callback returns each item
            // unchanged.
            return WrapEntityBookMark;
        }

        private Object WrapEntityBookMark(object item)
        {
            return item;
        }

        #endregion

        #region Fields For Advaced Search

        /// <summary>
        /// Initialize Fields which will appear in Advanced Search
        /// </summary>
        protected override void InitializeSearchFields()
        {
            // The name strings must match the ones tested in FilterItem and GetFieldType, or the
            // field's filter is never applied.
            SearchFieldsToAdd.Add(new TextSearchField(1, "Type", ResourceService.GetString("GlobalType")));
            SearchFieldsToAdd.Add(new TextSearchField(2, "Name", ResourceService.GetString("GlobalName")));
            SearchFieldsToAdd.Add(new TextSearchField(3, "Description", ResourceService.GetString("GlobalDescription")));
            SearchFieldsToAdd.Add(new DateTimeSearchField(4, "CreationDate", ResourceService.GetString("GlobalCreated")));
            SearchFieldsToAdd.Add(new DateTimeSearchField(5, "LastModifiedDate", ResourceService.GetString("GlobalModified")));
        }

        /// <summary>
        /// Gets field type to choose operation in Advanced Search
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected override Type GetFieldType(string name)
        {
            // Any name not listed returns null.
            switch (name)
            {
                case "Type":
                case "Name":
                case "Description":
                    return typeof(TextSearchField);
                case "CreationDate":
                case "LastModifiedDate":
                    return typeof(DateTimeSearchField);
            }

            return null;
        }

        #endregion

        #region IWeakEventListener

        /// <summary>
        /// Always reports the event as handled; a non-matching argument type reaches
        /// OnBookmarkedChanged as null, and its guard ignores it.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            OnBookmarkedChanged(sender, e as ItemExclusionChangedEventArgs);

            return true;
        }

        #endregion


        private void OnBookmarkedChanged(object sender, ItemExclusionChangedEventArgs itemBookmarkChangedEventArgs)
        {
            // Re-posts the same call asynchronously to the UI thread and returns, so everything
            // below runs only on that thread.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall<object, ItemExclusionChangedEventArgs>(OnBookmarkedChanged, sender,
                   itemBookmarkChangedEventArgs);

                return;
            }

            // Does nothing when there are no affected items, when the view or its collection is
            // missing or disposed, or when there is no table data.
            if (itemBookmarkChangedEventArgs != null && itemBookmarkChangedEventArgs.Items.Count > 0 &&
                VirtualDataView != null && VirtualDataView.Collection != null && !VirtualDataView.Collection.IsDisposed
                && _tableData != null)
            {
                // A change to not-excluded removes the matching rows from this grid.
                if (!itemBookmarkChangedEventArgs.IsExcluded)
                {
                    List<EntityBookmark> items = VirtualDataView.Collection.Cast<EntityBookmark>().Where(b => itemBookmarkChangedEventArgs.IsContained(b.Entity)).ToList();
                    // With no selection the index defaults to 0, so removing the first row then
                    // selects the new first row.
                    int selectedIndex = SelectedItem == null ? 0 : VirtualDataView.Collection.IndexOf(SelectedItem);
                    bool selected = false;
                    foreach (EntityBookmark item in items)
                    {
                        // The index is read before Remove because each removal shifts the
                        // positions that follow it.
                        int indexOf = VirtualDataView.Collection.IndexOf(item);

                        if (!selected && indexOf == selectedIndex) selected = true;

                        VirtualDataView.Remove(item);

                    }

                    if (selected)
                    {
                        // Clamps the old index to the new last row: if the fifth of five rows was
                        // selected and removed, index 4 becomes 3. An empty grid gives -1, which
                        // is skipped.
                        var index = selectedIndex > VirtualDataView.Collection.Count - 1 ? VirtualDataView.Collection.Count - 1 : selectedIndex;
                        if (index >= 0)
                        {
                            SelectedItem = VirtualDataView.Collection.ElementAt(index);
                        }
                    }
                }
                else
                {
                    // For an exclusion, this finds the first open project that holds a bookmark
                    // for any affected entity and proceeds only if it is the project this grid
                    // shows.
                    ProjectState project =
                       System.Linq.Enumerable.FirstOrDefault<ProjectState>(
                           ProjectService.Projects,
                           p =>
                               p.EntityBookmarks.Any(
                                   b => itemBookmarkChangedEventArgs.IsContained(b.Entity)));

                    if (project == null)
                    {
                        return;
                    }

                    if (project.Guid != _tableData.ProjectGuid)
                    {
                        return;
                    }

                    // Adds the matching bookmarks, walking the project's list from last to first.
                    for (int i = project.EntityBookmarks.Count - 1; i >= 0; i--)
                    {
                        if (itemBookmarkChangedEventArgs.IsContained(project.EntityBookmarks[i].Entity))
                        {
                            VirtualDataView.Add(project.EntityBookmarks[i]);
                        }
                    }
                }

                // Keeps the title text before the first '(' and appends the new row count, so
                // "Bookmarks(3)" becomes "Bookmarks(4)" after one row is added.
                string part = ((DockContainerWorkItem)_workItem).Title.Split('(').FirstOrDefault();
                ((DockContainerWorkItem)_workItem).Title = String.Format("{0}({1})", part, VirtualDataView.Collection.Count);

                // Row numbers are rebuilt after every add or remove so they stay consecutive.
                ReCalculateIndexes();
            }
        }

        /// <summary>
        /// Numbers rows from 1 in view order; every row must implement IIndexable or the cast
        /// throws.
        /// </summary>
        private void ReCalculateIndexes()
        {
            int i = 1;
            foreach (object o in VirtualDataView.Collection)
            {
                ((IIndexable)o).Index = i++;
            }
        }

        private void RemoveRows(List<int> indexes)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed check means a second Dispose call does not unregister again.
            if (!IsDisposed)
            {
                base.Dispose(disposing);

                #region Unsubscribe For Items Changed

                BookmarkExclusionManager.UnRegisterWeakEvent(this);

                #endregion Unsubscribe For Items Changed
            }
        }

        /// <summary>
        /// Replaces the stored sort for this project and its first tag with a single description
        /// for the clicked column, with the direction stored as text.
        /// </summary>
        protected override void UpdateSortManager(GridSortEventArgs args)
        {
            SortManager.RemoveSortDescription(_tableData.ProjectGuid, _tableData.Tags.FirstOrDefault());
            SortManager.AddSortDescription(_tableData.ProjectGuid, typeof(EntityBookmark), args.FieldName, args.Direction.ToString(), null, _tableData.Tags.FirstOrDefault());
        }

        /// <summary>
        /// Looks up sorts using the active project's Guid with a null table name; the category is
        /// the first tag, or the category's property name when Tags is null.
        /// </summary>
        protected override List<SortTableViewDescription> GetSortFromManager()
        {
            Type t = typeof(EntityBookmark);

            string tableName = null;

            string categoryName = _tableData.Tags == null
                                      ? (_tableData.Category == null ? null : _tableData.Category.PropertyName)
                                      : _tableData.Tags.FirstOrDefault();

            return SortManager.GetSortDescriptions(ProjectService.ActiveProject.Guid, t, tableName, categoryName);
        }

        #endregion Methods


        protected override void OnSelectItem(object item, bool select)
        {
            // Copies the grid's selection state onto the bookmark's own IsSelected flag.
            base.OnSelectItem(item, select);
            EntityBookmark bookmark = item as EntityBookmark;
            if (bookmark != null)
            {
                bookmark.IsSelected = select;
            }
        }
    }
}
