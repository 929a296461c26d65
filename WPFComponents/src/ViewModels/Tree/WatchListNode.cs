/*
 * Represents one watch list in the project tree. From the WatchListData it loads the stored
 * WatchListItem by id, which supplies the search terms, the selected view names and a title of the
 * form "name (count)". The title is rebuilt whenever results change, and the rebuild is marshalled
 * to the UI thread. Double-click opens, or reuses, a results view docked at the bottom and keyed
 * by this node's Id; that view is closed when the project closes. Disposal detaches from the
 * results event and drops the references the node holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.DataContent;
using Logic.Services.Project;
using Utils.Search;
using WPFComponents.Core;
using WPFComponents.DataBinding.WatchListResults;
using WPFComponents.DataDisplay.WatchListResults;
using WPFComponents.Docking;
using WPFComponents.Workspace;
using System.Windows.Input;
using Services.WatchLists;

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Watchlist node.
    /// </summary>
    public class WatchListNode : BaseNode
    {
        /// <summary>
        /// The left-to-right mark between name and count keeps a right-to-left name from reordering
        /// the parenthesised count.
        /// </summary>
        private const char UnicodeLeftToRight = '\u200E';

        public Guid WatchListId { get; private set; }

        public bool IsAutoLoading { get; private set; }

        private ProjectState _project;
        private WatchListData _watchListData;
        private readonly IEnumerable<SearchTerm> _terms;
        private readonly IEnumerable<string> _selectedViews;
        private WatchListItem _watchListItem;

        /// <summary>
        /// Watchlist node.
        /// </summary>
        public WatchListNode(ProjectState project, WatchListData wlData, BaseNode parent) 
            : base(project.Guid, wlData, parent, null, @"pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Watchlist.png")
        {
            WatchListId = wlData.WatchListId;
            _watchListData = wlData;
            _project = project;

            // This subscription is made before the early return below, so the title still updates
            // on result changes even when no stored item was found.
            _watchListData.ResultsChanged += OnWatchListResultsChanged;

            // When no stored watch list matches, construction stops here, leaving Terms and
            // SelectedViews null and Title unset.
            _watchListItem = WatchListsService.LoadByGuid(WatchListId);

            if (_watchListItem == null)
            {
                return;
            }

            // Entries with a null or empty value are skipped. The query is deferred, so bool.Parse
            // runs each time Terms is enumerated, and it throws FormatException on flags other
            // than "true" or "false".
            _terms = _watchListItem.Entries
                .Where(t => !string.IsNullOrEmpty(t.EntryValue))
                .Select(e => new SearchTerm(e.EntryValue, bool.Parse(e.MatchCase), bool.Parse(e.FindWholeWordOnly)));

            // The split does not trim, so "Chats, Calls" yields "chats" and " calls". The
            // lowercasing is also deferred until enumeration.
            string[] viewnamesArray = _watchListItem.SelectedViewTags.Split(',');
            _selectedViews = viewnamesArray.Select(s => s.ToLower());


            // For example, a name "Suspicious" with 12 results becomes "Suspicious", the mark,
            // then " (12)".
            Title = string.Format("{0}{1} ({2})",
                TrimName(wlData.WatchListName), 
                UnicodeLeftToRight,
                wlData.ResultsCount);
        }

        public IEnumerable<SearchTerm> Terms
        {
            get
            {
                return _terms;
            }
        }


        /// <summary>
        /// Retrieves the watchlist item associated with this node.
        /// </summary>
        public WatchListItem WatchListItem
        {
            get
            {
                return _watchListItem;
            }
        }


        public WatchListData WatchListData
        {
            get
            {
                return _watchListData;

            }
        }

        public IEnumerable<string> SelectedViews
        {
            get { return _selectedViews; }
        }

        public override bool CanBeOpened
        {
            get
            {
                // This reads the live result count, so the node becomes openable as soon as
                // results arrive.
                return _watchListData.ResultsCount > 0;

            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            e.Handled = true;
            DefaultWorkItem defaultWorkitem = WorkspaceManager.DefaultWorkItem;
            // Views are matched by a Guid equal to this node's Id, so repeated double-clicks reuse
            // one results view.
            var search = defaultWorkitem.ViewContents.FirstOrDefault(v => v.Guid == Id);
            if (search == null)
            {
                WatchListResultsController controller = ViewControllerFactory.Create<WatchListResultsViewContent, WatchListResultsController>(defaultWorkitem);
                controller.ViewContent.Guid = this.Id;
                controller.ViewContent.Title = base.DataContentTitle;
                // The close handler is attached only when a new view is created. OnProjectClosed
                // removes it after closing the view.
                ProjectService.ProjectClosed += OnProjectClosed;
                                        
                // GetDataContents ignores the display method and yields a single lazy content, so
                // FirstOrDefault takes it.
                controller.Display(GetDataContents(DisplayMethod.TableView).FirstOrDefault(), DisplayMethod.TableView);
                search = controller.ViewContent;
            }
            // A view that is new or reused is shown docked at the bottom and then focused.
            defaultWorkitem.ShowView(search, WPFComponents.Core.ViewStyle.Docking, DockingState.DockBottom, true);
            defaultWorkitem.FocusView(search);
        }

        private void OnProjectClosed(object sender, Infrastructure.Events.Project.ProjectEventArgs e)
        {
            // The service reports closes for every project, so only this node's project is
            // handled.
            if (e.ProjectState.Guid != _project.Guid)
                return;

            DefaultWorkItem defaultWorkitem = WorkspaceManager.DefaultWorkItem;
            var viewContent = defaultWorkitem.ViewContents.FirstOrDefault(v => v.Guid == this.Id);

            if (viewContent != null)
                viewContent.Close(false);

            ProjectService.ProjectClosed -= OnProjectClosed;
        }

        private static string TrimName(string name)
        {
            // The name is trimmed before measuring. For example, a 35-character name becomes its
            // first 30 characters followed by " ...".
            string trimmedName = name.Trim();
            if (trimmedName.Length > 30)
            {
                string tmpName = trimmedName.Substring(0, 30);
                return string.Format("{0} ...", tmpName);
            }
            return trimmedName;
        }

        private void OnWatchListResultsChanged(object sender, EventArgs e)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                // The event may arrive off the UI thread. In that case the handler re-posts itself
                // asynchronously and returns, so Title is always set on the UI thread.
                WorkspaceManager.SafeThreadAsyncCall(new Action<object, EventArgs>(OnWatchListResultsChanged), sender, e);
                return;
            }

            Title = string.Format("{0}{1} ({2})",
                TrimName(_watchListData.WatchListName),
                UnicodeLeftToRight,
                _watchListData.ResultsCount);
        }

        /// <summary>
        /// Retrieves the data content for the watchlist node.
        /// </summary>
        /// <param name="displayMethod">The display method.</param>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            yield return new LazyLoadDataContent<WatchListResultsBinder.WatchListSearchDataContent>("WatchListResultsView",
                () => WatchListResultsBinder.GetData(_project, WatchListId.ToString()));
        }


        protected override void OnDispose(bool disposing)
        {
            if (IsDisposed)
                return;
            if (disposing)
            {
                _project = null;

                if (_watchListData != null)
                {
                    // The handler is removed before the reference is dropped, so the data object
                    // no longer calls back into a disposed node.
                    _watchListData.ResultsChanged -= OnWatchListResultsChanged;
                }
                _watchListData = null;
                _watchListItem = null;
            }

            base.OnDispose(disposing);
        }
    }
}
