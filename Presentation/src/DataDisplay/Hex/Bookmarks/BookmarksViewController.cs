/*
 * Backs a bookmarks panel for a hex view. It reads HexBookmark models from the active project's
 * data store, keeps those whose Source matches the memory range the hex view shows, and wraps them
 * in view models for binding. The constructor subscribes to the store's collection change event,
 * and UnregisterEvents removes that handler. Store changes and the remove command raise a
 * "BookMarks" property change, refresh the title and redraw chunk highlights. Selecting a bookmark
 * moves the hex view to its offset. The four export commands build one table from the same
 * filtered list and pass it to ExportHandler with a chosen path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using Common.Resources;

using Components.TableView.Model;

using Data;
using Data.Memory;
using Data.Models;

using Logic.Services.Project;

using WPFComponents.BookMarks;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;

using Presentation.CommandStrip.Attachers.Export;
using Presentation.Core;
using Presentation.DataDisplay.Hex.Commands;
using Presentation.DataDisplay.Hex.HexView;
using Presentation.Properties;
using Presentation.Workspace;

namespace Presentation.DataDisplay.Hex.Bookmarks
{
    internal class BookmarksViewController : AbstractController<BookmarksViewContent> , INotifyPropertyChanged
    {
        public const int HIGHLIGHT_LEVEL_DEFAULT = 3;
        public const int HIGHLIGHT_LEVEL_SELECTED = 1;
        /// <summary>
        /// Passed to OnPropertyChanged and must match the BookMarks property name, or bindings to
        /// the list will not refresh.
        /// </summary>
        private const string BookMarksString = "BookMarks";

        /// <summary>
        /// Read once in the constructor, so the controller keeps using that project even if the
        /// active project changes later.
        /// </summary>
        private readonly ProjectState _projectState;


        /// <summary>
        /// Backing field for the selection; CanEditRemoveBookMark enables Edit and Remove only
        /// while it is non-null.
        /// </summary>
        private HexBookmarkViewModel _selectedBookMark;
        /// <summary>
        /// Every read filters the store again. ToArray snapshots the matching models, but Select
        /// stays lazy, so each enumeration creates new HexBookmarkViewModel objects. Wrappers from
        /// one read are therefore different instances from those of the next.
        /// </summary>
        public IEnumerable<HexBookmarkViewModel> BookMarks
        {
            get
            {
                var hexDataViewController = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
                // The as cast yields null when Data is not a MemoryRange; then only bookmarks
                // whose Source.Value is null pass the == filter below.
                var memoryRange = hexDataViewController.Data as MemoryRange;

                return _projectState == null ? null :
                    _projectState.DataStore.Models[typeof(HexBookmark)].Cast<HexBookmark>().
                    Where(c => c.Source.Value == memoryRange).
                    ToArray().
                    Select(x => new HexBookmarkViewModel(x));
            }
        }
        public HexBookmarkViewModel SelectedBookMark
        {
            get { return _selectedBookMark; }
            // Raises no PropertyChanged itself; callers that change the selection in code raise it
            // explicitly. Assigning null clears the selection and leaves the hex view where it is.
            set
            {
                _selectedBookMark = value;
                if (value != null)
                {   
                    FocusBookmark(value.HexBookmark);
                }
            }
        }

        /// <summary>
        /// ProjectService.ActiveProject must be non-null here, or the subscription line throws. The
        /// subscription holds a reference to this controller until UnregisterEvents removes it.
        /// </summary>
        public BookmarksViewController()
        {
            _projectState = ProjectService.ActiveProject;
            _projectState.DataStore.Models[typeof(HexBookmark)].CollectionChanged += BookMarksCollectionChanged;
        }

        /// <summary>
        /// Refreshes the title and the bound list without redrawing highlights.
        /// </summary>
        public void Update()
        {
            ViewContent.SetTitle();
            OnPropertyChanged(BookMarksString);
        }

        /// <summary>
        /// Adds the HexBookmark to the ProjectState and focuses the hex view on it.
        /// </summary>
        public void AddBookmark(HexBookmark bookmark)
        {
            // A null bookmark is not added, and FocusBookmark ignores null, so the call then does
            // nothing.
            if (bookmark != null)
                _projectState.DataStore.Models[typeof(HexBookmark)].Add(bookmark);
            FocusBookmark(bookmark);
        }

        /// <summary>
        /// Called after a bookmark changes: highlights are redrawn first, then the view jumps to
        /// the bookmark's current offset.
        /// </summary>
        public void UpdateBookmark(HexBookmark bookmark)
        {
            UpdateHighlights();
            FocusBookmark(bookmark);
        }

        private void BookMarksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When the event arrives on a thread that needs marshalling, the handler re-invokes
            // itself through SafeThreadCall and returns, so the body below runs only on the thread
            // the workspace requires.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<object, NotifyCollectionChangedEventArgs>(BookMarksCollectionChanged, sender, e);
                return;
            }

            // Only removed bookmarks whose Source is this view's memory range are disposed.
            // Removed items that belong to other ranges are left untouched.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var hexDataViewController = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
                var memoryRange = hexDataViewController.Data as MemoryRange;
                foreach (HexBookmark x in e.OldItems)
                {
                    if (x.Source.Value == memoryRange)
                        x.Dispose();
                }
            }
            // Runs for every action type, including Add, so added bookmarks also appear in the
            // list and title.
            OnPropertyChanged(BookMarksString);
            ViewContent.SetTitle();
            UpdateHighlights();
        }

        private void UpdateHighlights()
        {
            var hexDataViewController = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
            hexDataViewController.RefreshChunksHighlight();
        }

        /// <summary>
        /// Scrolls the hex view to Offset.Value, then asks the work item to give focus to this
        /// panel's view content.
        /// </summary>
        private void FocusBookmark(HexBookmark bookmark)
        {
            if (bookmark != null)
            {
                var hexDataViewController = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
                hexDataViewController.FocusOn(bookmark.Offset.Value);
                ViewContent.WorkItem.FocusView(ViewContent);
            }
        }

        internal void UnregisterEvents()
        {
            // Skips removal when no project state was captured.
            if (_projectState != null)
                _projectState.DataStore.Models[typeof(HexBookmark)].CollectionChanged -= BookMarksCollectionChanged;
        }

        /// <summary>
        /// Builds the export table. The columns are Offset, Length, Description, Notes and Value,
        /// and each row adds its cells in that same order. The Description column is filled from
        /// Content, and the Value cell wraps the view model rather than a model property.
        /// </summary>
        private Table CreateTable()
        {
            var table = new Table();

            table.Columns.Add(new Column(ResourceService.GetString("GlobalOffset")) { ValueType = typeof(long) });
            table.Columns.Add(new Column(ResourceService.GetString("GlobalLength")) { ValueType = typeof(long) });
            table.Columns.Add(new Column(ResourceService.GetString("GlobalDescription")) { ValueType = typeof(string) });
            table.Columns.Add(new Column(ResourceService.GetString("GlobalNotes")) { ValueType = typeof(string) });
            table.Columns.Add(new Column(ResourceService.GetString("GlobalValue")) { ValueType = typeof(string) });
            foreach (var bookMark in BookMarks)
            {
                var row = new Row();
                row.Cells.Add(new Cell(bookMark.HexBookmark.Offset) { Text = bookMark.HexBookmark.Offset.Value.ToString() });
                row.Cells.Add(new Cell(bookMark.HexBookmark.Length) { Text = bookMark.HexBookmark.Length.Value.ToString() });
                row.Cells.Add(new Cell(bookMark.HexBookmark.Content) { Text = bookMark.HexBookmark.Content.Value });
                row.Cells.Add(new Cell(bookMark.HexBookmark.Notes) { Text = bookMark.HexBookmark.Notes.Value });
                row.Cells.Add(new Cell(bookMark) { Text = bookMark.HexBookmark.TextValue.Value });

                table.Rows.Add(row);
                // Every exported row is marked checked.
                row.Checked = true;
            }

            return table;
        }

        #region Add Command

        public string AddBookMarkTitle {
            get { return ResourceService.GetString("ClientDataDisplayHexDataDisplayBookamrksToolStripAddBookmark"); }
        }

        public System.Windows.Media.Imaging.BitmapSource AddBookMarkBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Resources.Add); }
        }

        public System.Windows.Input.ICommand AddBookMarkCommand
        {
            // Each read of this getter returns a new ActionCommand instance. The Edit and Remove
            // commands below do the same.
            get { return new ActionCommand(AddBookMark); }
        }

        /// <summary>
        /// Differs from AddBookmark(HexBookmark) only by case. This one runs the interactive add
        /// command, which receives this controller and the hex view controller.
        /// </summary>
        public void AddBookMark()
        {
            var hexDataViewController = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
            var cmd = new AddNewBookmarkCommand(this, hexDataViewController);
            cmd.Run();
        }

        #endregion

        #region Edit BookMark Command

        public string EditBookMarkTitle
        {
            get { return ResourceService.GetString("ClientDataDisplayHexDataDisplayBookamrksToolStripEditBookmark"); }
        }

        public System.Windows.Media.Imaging.BitmapSource EditBookMarkBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Resources.Edit); }
        }

        public System.Windows.Input.ICommand EditBookMarkCommand
        {
            // Edit and Remove share one guard, so both are enabled only while a bookmark is
            // selected.
            get { return new ActionCommand(EditBookMark, CanEditRemoveBookMark); }
        }

        private void EditBookMark()
        {
            // Relies on the CanEditRemoveBookMark guard having confirmed a selection.
            var cmd = new EditBookmarkCommand(this, _selectedBookMark.HexBookmark);
            cmd.Run();
        }

        #endregion

        #region Remove BookMark Command

        public string RemoveBookMarkTitle
        {
            get { return ResourceService.GetString("ClientDataDisplayHexDataDisplayBookamrksToolStripRemoveBookmark"); }
        }

        public System.Windows.Media.Imaging.BitmapSource RemoveBookMarkBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Resources.Delete); }
        }

        public System.Windows.Input.ICommand RemoveBookMarkCommand
        {
            get { return new ActionCommand(RemoveSelectedBookMark, CanEditRemoveBookMark); }
        }

        /// <summary>
        /// Removes the selected model, then refreshes highlights, list and title. It then selects
        /// the first remaining bookmark of this range, or null when none remain. For example,
        /// removing one of three bookmarks selects the first of the two left.
        /// </summary>
        private void RemoveSelectedBookMark()
        {
            _projectState.DataStore.Models[typeof(HexBookmark)].Remove(_selectedBookMark.HexBookmark);
            UpdateHighlights();
            OnPropertyChanged(BookMarksString);
            ViewContent.SetTitle();

            SelectedBookMark = BookMarks.FirstOrDefault();
            // Needed because the SelectedBookMark setter raises no change notification, so the
            // bound selection would otherwise stay stale.
            OnPropertyChanged("SelectedBookMark");

            if (SelectedBookMark != null)
            {
                FocusBookmark(SelectedBookMark.HexBookmark);
            }
        }

        private bool CanEditRemoveBookMark()
        {
            return _selectedBookMark != null;
        }

        #endregion

        #region Export BookMarks to Excel Command

        public System.Windows.Media.Imaging.BitmapSource ExportToExcelBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Resources.ExportExcel); }
        }

        public FileOperationData ExportToExcelCommand
        {
            get {
                // A new operation object is built on each read. Its Command receives the path the
                // user picked, and Filter restricts the file dialog to Excel files.
                var fileOperation = new FileOperationData();
                fileOperation.Command = ExportToExcel;
                fileOperation.Filter = ResourceService.GetString("PresentationCommandStripAttachersExportExportToExcelCommandExcelFileFilter");
                return fileOperation;
            }
        }
        
        private void ExportToExcel(string path)
        {
            // The table is built at export time, so it reflects the bookmarks present when the
            // user exports. The CSV, HTML and XML exports follow the same steps with the same
            // title resource.
            var table = CreateTable();
            ExportHandler.ExportToExcel(table, path, ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle"));
        }

        #endregion

        #region Export BookMarks to Csv Command

        public System.Windows.Media.Imaging.BitmapSource ExportToCSVBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Resources.ExportCSV); }
        }

        public FileOperationData ExportToCSVCommand
        {
            get
            {
                var fileOperation = new FileOperationData();
                fileOperation.Command = ExportToCSV;
                // Unlike the Excel filter, this one is a literal string and is not localized. The
                // HTML and XML filters below are literal as well.
                fileOperation.Filter = "CSV file (*.csv)|*.csv";
                return fileOperation;
            }
        }

        private void ExportToCSV(string path)
        {
            var table = CreateTable();
            ExportHandler.ExportToCSV (table, path, ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle"));
        }

        #endregion

        #region Export BookMarks to Html Command

        public System.Windows.Media.Imaging.BitmapSource ExportToHtmlBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Resources.ExportHTML); }
        }

        public FileOperationData ExportToHtmlCommand
        {
            get
            {
                var fileOperation = new FileOperationData();
                fileOperation.Command = ExportToHtml;
                fileOperation.Filter = "HTML file (*.html)|*.html";
                return fileOperation;
            }
        }

        private void ExportToHtml(string path)
        {
            var table = CreateTable();
            ExportHandler.ExportToHtml(table, path, ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle"));
        }

        #endregion

        #region Export BookMarks to Xml Command

        public System.Windows.Media.Imaging.BitmapSource ExportToXmlBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Resources.ExportXML); }
        }

        public FileOperationData ExportToXmlCommand
        {
            get
            {
                var fileOperation = new FileOperationData();
                fileOperation.Command = ExportToXml;
                fileOperation.Filter = "XML file (*.xml)|*.xml";
                return fileOperation;
            }
        }

        private void ExportToXml(string path)
        {
            var table = CreateTable();
            ExportHandler.ExportToXml(table, path, ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle"));
        }

        #endregion

        #region INotifyPropertyChanged

        private void OnPropertyChanged(string property)
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a null dereference.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(property));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
