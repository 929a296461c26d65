/*
 * Shows one watch list as a project tree node whose text is the trimmed list name followed by its
 * result count, and which updates that text when the results change. At construction it loads the
 * stored watch list by id and prepares lazy queries for its search terms and selected view tags.
 * Opening the node shows, or reuses, a docked results view matched by the node's Guid. The view
 * stays open until the owning project closes, when it is closed and the handler detaches. Data for
 * the view is loaded lazily, and only when there are results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Project;
using Services.WatchLists;
using Utils.Search;
using WPFComponents.Core;
using WPFComponents.DataBinding.WatchListResults;
using WPFComponents.DataDisplay;
using WPFComponents.DataDisplay.WatchListResults;
using WPFComponents.Docking;
using WPFComponents.Workspace;
using Data;

namespace WPFComponents.ProjectTree
{
    internal class ProjectWatchList : ProjectNode
    {
        /// <summary>
        /// The node text puts a left-to-right mark between the name and the count so that, for a
        /// right-to-left name, the bracketed count still follows the name. For example, name
        /// "Alpha" with 3 results gives "Alpha", the mark, then " (3)".
        /// </summary>
        public ProjectWatchList(WatchListData watchListData, ProjectState project)
            : base(ProjectNodeType.WatchList, string.Format("{0}{1} ({2})", TrimName(watchListData.WatchListName), UnicodeLeftToRight, watchListData.ResultsCount))
        {
            WatchListId = watchListData.WatchListId;
            _watchListData = watchListData;
            _watchListData.ResultsChanged += OnWatchListResultsChanged;
            _project = project;
            _watchListItem = WatchListsService.LoadByGuid(WatchListId);
            // With no stored watch list, the terms and selected views stay null.
            if (_watchListItem == null)
                return;
            // This query is lazy: MatchCase and FindWholeWordOnly are parsed only when Terms is
            // enumerated, and a value that is not "True" or "False" throws then, not here.
            _terms = from t in _watchListItem.Entries
                     where !string.IsNullOrEmpty(t.EntryValue)
                     select new SearchTerm(t.EntryValue, Boolean.Parse(t.MatchCase), Boolean.Parse(t.FindWholeWordOnly));
            // Only assigned when a stored watch list exists; otherwise Guid, which identifies the
            // results view, stays Guid.Empty.
            _guid = Guid.NewGuid();
            // Tags are split on commas and lower-cased but not trimmed, so "A, B" yields "a" and "
            // b".
            var views = _watchListItem.SelectedViewTags.Split(',');
            _selectedViews = from s in views
                             select s.ToLower();
        }

        private const char UnicodeLeftToRight = '\u200E';

        /// <summary>
        /// Names longer than 30 characters after trimming keep their first 30 characters plus "
        /// ...", so a 35-character name becomes 34 characters.
        /// </summary>
        private static string TrimName(string name)
        {
            var newName = name.Trim();
            if (newName.Length > 30)
            {
                var s = newName.Substring(0, 30);
                return String.Format("{0} ...", s);
            }
            return newName;
        }

        private readonly ProjectState _project;
        private readonly WatchListData _watchListData;
        private readonly Guid _guid;
        private readonly WatchListItem _watchListItem;
        public IEnumerable<SearchTerm> Terms
        {
            get
            {
                return _terms;
            }
        }
        private readonly IEnumerable<SearchTerm> _terms;
        public WatchListItem WatchListItem
        {
            get { return _watchListItem; }
        }
        public WatchListData WatchListData
        {
            get { return _watchListData; }
        }
        public IEnumerable<string> SelectedViews
        {
            get
            {
                return _selectedViews;
            }
        }
        private readonly IEnumerable<string> _selectedViews;

        internal override bool CanOpen
        {
            get
            {
                return _watchListData.ResultsCount > 0;
            }
        }

        /// <summary>
        /// Reuses an open view whose Guid matches this node. Otherwise it creates one, titles it
        /// with the node text, subscribes to project closing so the view can be closed later, and
        /// displays the first data content.
        /// </summary>
        internal override void OnOpen()
        {
            var workItem = WorkspaceManager.DefaultWorkItem;
            var view = workItem.ViewContents.FirstOrDefault(v => v.Guid == Guid);
            if (view == null) {
                var controller = ViewControllerFactory.Create<WatchListResultsViewContent, WatchListResultsController>(workItem);
                controller.ViewContent.Guid = Guid;
                controller.ViewContent.Title = Text;
                ProjectService.ProjectClosed += OnProjectClosed;
                controller.Display(GetDataContents(DisplayMethod.Default).FirstOrDefault(), DisplayMethod.Default, false);
                view = controller.ViewContent;
            }
            workItem.ShowView(view, ViewStyle.Docking, DockingState.DockBottom, true);
            workItem.FocusView(view);
        }

        /// <summary>
        /// Only the project this node was built for triggers the close; the handler then
        /// unsubscribes, so it runs once per opened view.
        /// </summary>
        private void OnProjectClosed(object sender, ProjectEventArgs e) {
            if (e.ProjectState.Guid == _project.Guid) {
                var w = WorkspaceManager.DefaultWorkItem;                
                var v = w.ViewContents.FirstOrDefault(i => i.Guid == Guid);
                if (v != null)
                    v.Close(false);
                ProjectService.ProjectClosed -= OnProjectClosed;
            }
        }

        public override Guid Guid {
            get {
                return _guid;
            }
        }

        public Guid WatchListId { get; private set; }

        public bool IsAutoLoading { get; private set; }

        /// <summary>
        /// Result events may arrive off the UI thread; the node text is then rebuilt asynchronously
        /// on the UI thread with the same format as the constructor.
        /// </summary>
        private void OnWatchListResultsChanged(object sender, EventArgs e) {
            if (WorkspaceManager.InvokeRequired) {
                WorkspaceManager.SafeThreadAsyncCall<object, EventArgs>(OnWatchListResultsChanged, sender, e);
                return;
            }
            Text = string.Format("{0}{1} ({2})", TrimName(_watchListData.WatchListName), UnicodeLeftToRight, _watchListData.ResultsCount);
        }

        /// <summary>
        /// With results, the query is deferred until the lazy content is loaded; without any, an
        /// empty content is returned so the caller still receives one item.
        /// </summary>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod) {
            if (CanOpen) {
                yield return new LazyLoadDataContent<WatchListResultsBinder.WatchListSearchDataContent>("WatchListResultsView", () => WatchListResultsBinder.GetData(_project, WatchListId.ToString()), null);
            }
            else {
                yield return new WatchListResultsBinder.WatchListSearchDataContent(null, null);
            }
        }
    }
}
