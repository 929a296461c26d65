/*
 * Backs a hex view's bookmark list by filtering the active project's shared HexBookmark collection
 * down to bookmarks whose Source equals the MemoryRange currently shown. The constructor
 * subscribes to that collection, and UnregisterEvents detaches it, so any add or remove, from here
 * or elsewhere, reaches BookMarksCollectionChanged. That handler moves to the UI thread, disposes
 * removed bookmarks of this range, raises the "BookMarks" change, and refreshes the title and the
 * hex highlights. The command properties wire add, edit, remove and four export formats, and every
 * export rebuilds a five-column Table from the current filtered list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using Common.Resources;
using Common.Utils;
using Components;
using Components.TableView.Model;
using Data;
using Data.Memory;
using Data.Models;
using WPFComponents.BookMarks;
using WPFComponents.Core;
using WPFComponents.DataDisplay.Hex.Commands;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;
using WPFComponents.Workspace;
using Logic.Services.Project;
using Column = Components.TableView.Model.Column;
using Row = Components.TableView.Model.Row;

namespace WPFComponents.DataDisplay.Hex.Bookmarks
{
    class BookmarksViewController : AbstractController<BookmarksViewContent>, INotifyPropertyChanged
    {
        public const int HIGHLIGHT_LEVEL_DEFAULT = 3;
        public const int HIGHLIGHT_LEVEL_SELECTED = 1;
        
        /// <summary>
        /// Must match the BookMarks property name exactly, or bindings will not re-read the list
        /// when this change is raised.
        /// </summary>
        private const string BookMarksString = "BookMarks";

        /// <summary>
        /// Set only in the constructor, so the controller keeps working against the project that
        /// was active when it was created.
        /// </summary>
        private readonly ProjectState _projectState;

        public IEnumerable<HexBookmarkViewModel> BookMarks
        {
            // ToArray fixes the filtered set at the time of the call, but Select stays lazy, so
            // each enumeration creates new view model wrappers. Two reads never return the same
            // instances.
            get
            {
                //don't show bookmarks from data different than the actual data we view
                var dataViewController = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
                // If the displayed data is not a MemoryRange this is null, and only bookmarks
                // whose Source.Value is null pass the filter.
                var memoryRange = dataViewController.Data as MemoryRange;

                if (_projectState!=null)
                {
                    return _projectState.DataStore.Models[typeof(HexBookmark)].Cast<HexBookmark>()
                        .Where(c => c.Source.Value == memoryRange)
                        .ToArray().Select(x => new HexBookmarkViewModel(x));    
                }

                // Callers get null rather than an empty sequence when there is no project state.
                return null;
                
            }
        }

        private HexBookmarkViewModel _selectedBookMark;

        public HexBookmarkViewModel SelectedBookMark
        {
            get
            {
                return _selectedBookMark;
            }
            // The setter raises no PropertyChanged itself, so code that sets it must raise
            // "SelectedBookMark" explicitly, as RemoveSelectedBookMark does. Setting null clears
            // the selection without moving the hex view.
            set
            {
                _selectedBookMark = value;
                if (value!=null)
                {
                    FocusBookmark(value.HexBookmark);
                }
            }
        }

        /// <summary>
        /// Pair every instance with a later UnregisterEvents call; otherwise the shared
        /// collection's event keeps this controller reachable and keeps invoking it.
        /// </summary>
        public BookmarksViewController()
        {
            _projectState = ProjectService.ActiveProject;
            var hexBookmarks = _projectState.DataStore.Models[typeof (HexBookmark)];
            hexBookmarks.CollectionChanged  += BookMarksCollectionChanged;
        }

        /// <summary>
        /// Re-raising "BookMarks" makes the binding run the filter again, so the list follows
        /// whatever data the hex view now shows.
        /// </summary>
        public void Update()
        {
            ViewContent.SetTitle();
            OnPropertyChanged(BookMarksString);
        }

        /// <summary>
        /// Adds a bookmark
        /// </summary>
        public void AddBookmark(HexBookmark bookmark)
        {
            // A null bookmark is not stored, and FocusBookmark ignores null too, so a null
            // argument does nothing.
            if (bookmark != null)
            {
                // will also call BookMarksCollectionChanged in the current controller
                _projectState.DataStore.Models[typeof(HexBookmark)].Add(bookmark);
            }

            FocusBookmark(bookmark);
        }

        /// <summary>
        /// An edit can change offset or length, so highlights are recomputed before the view
        /// scrolls to the new offset.
        /// </summary>
        public void UpdateBookmark(HexBookmark bookmark)
        {
            UpdateHighlights();
            FocusBookmark(bookmark);
        }

        private void BookMarksCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The collection may change on a worker thread; the call is re-dispatched and this
            // pass returns so the body runs once, on the UI thread.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<object, System.Collections.Specialized.NotifyCollectionChangedEventArgs>(BookMarksCollectionChanged, sender, e);
                return;
            }

            // Only Remove actions dispose anything, and only bookmarks of the range this view
            // shows; other ranges' bookmarks are left to their own views.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                var dataViewController = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
                var memoryRange = dataViewController.Data as MemoryRange;

                foreach (HexBookmark bookmark in e.OldItems)
                {
                    if (bookmark.Source.Value == memoryRange)
                    {
                        bookmark.Dispose();
                    }
                }
            }

            // Raised after disposal so the rebuilt list and title count no longer include the
            // removed items.
            OnPropertyChanged(BookMarksString);
            ViewContent.SetTitle();

            UpdateHighlights();
        }

        /// <summary>
        /// Asks the hex view to repaint its chunk highlights from the current bookmark set.
        /// </summary>
        private void UpdateHighlights()
        {
            var dataViewController = ((HexDataDisplayerWorkItem) ViewContent.WorkItem).HexDataViewController;
            dataViewController.RefreshChunksHighlight();
        }

        /// <summary>
        /// Scrolls the hex view to the bookmark's offset, then activates this view content within
        /// its work item.
        /// </summary>
        private void FocusBookmark(HexBookmark bookmark)
        {
            if (bookmark != null)
            {
                var dataViewController = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
                dataViewController.FocusOn(bookmark.Offset.Value);
                ViewContent.WorkItem.FocusView(ViewContent);
            }
        }

        internal void UnregisterEvents()
        {
            if (_projectState!=null)
            {
                var hexBookmarks = _projectState.DataStore.Models[typeof(HexBookmark)];
                hexBookmarks.CollectionChanged -= BookMarksCollectionChanged;
            }
        }

        /// <summary>
        /// Column order must match the cell order added per row. For example, a bookmark at offset
        /// 16 with length 4 gives cells "16", "4", name, notes, text value.
        /// </summary>
        private Table CreateTable()
        {
            var ret = new Table();
            ret.Columns.Add(new Column(ResourceService.GetString("GlobalOffset")) { ValueType = typeof(long) });
            ret.Columns.Add(new Column(ResourceService.GetString("GlobalLength")) { ValueType = typeof(long) });
            ret.Columns.Add(new Column(ResourceService.GetString("GlobalName")) { ValueType = typeof(string) });
            ret.Columns.Add(new Column(ResourceService.GetString("GlobalDescription")) { ValueType = typeof(string) });
            ret.Columns.Add(new Column(ResourceService.GetString("GlobalValue")) { ValueType = typeof(string) });

            foreach (var mark in BookMarks)
            {
                var row = new Row();
                // Each cell wraps the model property object itself, while its Text holds a string
                // snapshot of the value.
                row.Cells.Add(new Components.TableView.Model.Cell(mark.HexBookmark.Offset) { Text = mark.HexBookmark.Offset.Value.ToString() });
                row.Cells.Add(new Components.TableView.Model.Cell(mark.HexBookmark.Length) { Text = mark.HexBookmark.Length.Value.ToString() });
                row.Cells.Add(new Components.TableView.Model.Cell(mark.HexBookmark.Content) { Text = mark.HexBookmark.Content.Value });
                row.Cells.Add(new Components.TableView.Model.Cell(mark.HexBookmark.Notes) { Text = mark.HexBookmark.Notes.Value });
                // Unlike the other cells, the last one wraps the view model rather than a model
                // property.
                row.Cells.Add(new Components.TableView.Model.Cell(mark) { Text = mark.HexBookmark.TextValue.Value });
                ret.Rows.Add(row);
                row.Checked = true;
            }
            return ret;
        }

        #region Commands

        public string AddBookMarkTitle
        {
            get { return ResourceService.GetString("ClientDataDisplayHexDataDisplayBookamrksToolStripAddBookmark"); }
        }

        public System.Windows.Media.Imaging.BitmapSource AddBookMarkBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Properties.Resources.Add); }
        }

        public ICommand AddBookMarkCommand
        {
            // A new ActionCommand is built on each read; it has no can-execute check, so adding is
            // always available.
            get { return new ActionCommand(AddBookMark); }
        }

        public void AddBookMark()
        {
            var dataViewController = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
            var add = new AddNewBookmarkCommand(this, dataViewController);
            add.Run();
        }

        public string EditBookMarkTitle
        {
            get { return ResourceService.GetString("ClientDataDisplayHexDataDisplayBookamrksToolStripEditBookmark"); }
        }

        public System.Windows.Media.Imaging.BitmapSource EditBookMarkBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Properties.Resources.Edit); }
        }

        public ICommand EditBookMarkCommand
        {
            // Edit runs only with a selection, because EditBookMark dereferences _selectedBookMark
            // without checking it.
            get { return new ActionCommand(EditBookMark, CanEditRemoveBookMark); }
        }

        private void EditBookMark()
        {
            var edit = new EditBookmarkCommand(this, _selectedBookMark.HexBookmark);
            edit.Run();
        }

        public string RemoveBookMarkTitle
        {
            get { return ResourceService.GetString("ClientDataDisplayHexDataDisplayBookamrksToolStripRemoveBookmark"); }
        }

        public System.Windows.Media.Imaging.BitmapSource RemoveBookMarkBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Properties.Resources.Delete); }
        }

        public ICommand RemoveBookMarkCommand
        {
            // Uses the same selection check as edit, because RemoveSelectedBookMark also
            // dereferences the selection.
            get { return new ActionCommand(RemoveSelectedBookMark, CanEditRemoveBookMark); }
        }

        private void RemoveSelectedBookMark()
        {
            //have to remove the bookmark using the model remove method, so that the model disposal will work
            _projectState.DataStore.Models[typeof(HexBookmark)].Remove(_selectedBookMark.HexBookmark);
            // These refreshes run directly after the Remove call, in addition to the ones in the
            // collection-changed handler.
            UpdateHighlights();
            OnPropertyChanged(BookMarksString);
            ViewContent.SetTitle();

            // Selects the first remaining bookmark of this range, or null when none is left. The
            // setter focuses a non-null selection.
            SelectedBookMark = BookMarks.FirstOrDefault();
            // Needed because the setter does not notify the binding.
            OnPropertyChanged("SelectedBookMark");
            if (SelectedBookMark != null)
            {
                FocusBookmark(SelectedBookMark.HexBookmark);
            }
        }

        /// <summary>
        /// Shared can-execute predicate for the edit and remove commands.
        /// </summary>
        private bool CanEditRemoveBookMark()
        {
            return _selectedBookMark != null;
        }

        public System.Windows.Media.Imaging.BitmapSource ExportToExcelBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Properties.Resources.ExportExcel); }
        }

        /// <summary>
        /// Pairs the export callback with the save-dialog filter; the chosen path is passed to
        /// ExportToExcel.
        /// </summary>
        public FileOperationData ExportToExcelCommand
        {
            get
            {
                return new FileOperationData()
                    {
                        Command = ExportToExcel,
                        Filter = ResourceService.GetString("PresentationCommandStripAttachersExportExportToExcelCommandExcelFileFilter")
                    };
            }
        }

        /// <summary>
        /// The table is built at export time, so the export holds the bookmarks filtered for the
        /// current data at that moment.
        /// </summary>
        private void ExportToExcel(string path)
        {
            WPFComponents.CommandStrip.Attachers.Export.ExportHandler.ExportToExcel(CreateTable(), path, ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle"));
        }

        public System.Windows.Media.Imaging.BitmapSource ExportToCSVBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Properties.Resources.ExportCSV); }
        }

        public FileOperationData ExportToCSVCommand
        {
            // The CSV, HTML and XML filters are fixed strings, while the Excel filter comes from
            // resources.
            get { return new FileOperationData { Command = ExportToCSV, Filter = "CSV file (*.csv)|*.csv" }; }
        }

        private void ExportToCSV(string path)
        {
            WPFComponents.CommandStrip.Attachers.Export.ExportHandler.ExportToCSV(CreateTable(), path, ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle"));
        }

        public System.Windows.Media.Imaging.BitmapSource ExportToHtmlBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Properties.Resources.ExportHTML); }
        }

        public FileOperationData ExportToHtmlCommand
        {
            get { return new FileOperationData { Command = ExportToHtml, Filter = "HTML file (*.html)|*.html" }; }
        }

        private void ExportToHtml(string path)
        {
            WPFComponents.CommandStrip.Attachers.Export.ExportHandler.ExportToHtml(CreateTable(), path, ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle"));
        }

        public System.Windows.Media.Imaging.BitmapSource ExportToXmlBitmap
        {
            get { return WpfHelpers.GetBitmapSource(Properties.Resources.ExportXML); }
        }

        public FileOperationData ExportToXmlCommand
        {
            get { return new FileOperationData { Command = ExportToXml, Filter = "XML file (*.xml)|*.xml" }; }
        }

        private void ExportToXml(string path)
        {
            WPFComponents.CommandStrip.Attachers.Export.ExportHandler.ExportToXml(CreateTable(), path, ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle"));
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string property)
        {
            // Copying to a local means a handler removed after the null check cannot turn the call
            // into a null invocation.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(property));
        }
    }

}
