/*
 * Builds project tree nodes for a watch list, the project's global analytics emails and its
 * analytics activities. The watch list node labels itself with its name and result count and
 * relabels on the UI thread whenever the results change. Opening it creates at most one docked
 * results view per node Guid, with data loaded lazily. That view is closed again when the owning
 * project closes. The activities node numbers each activity from one and binds them into a grid
 * table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Data;
using Infrastructure;
using Infrastructure.Chains.Experiment;
using Infrastructure.Events.Project;
using Infrastructure.Events.ProjectTree;
using Infrastructure.Interfaces.Analytics;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Project;
using Logic.Services.WatchLists;
using Logic.Tags;
using Microsoft.Practices.Prism.EventAggregator;
using Presentation.Core;
using Presentation.DataBinding.BlueElephant;
using Presentation.DataBinding.DataAnalyzer;
using Presentation.DataBinding.Models;
using Presentation.DataBinding.WatchListResults;
using Presentation.DataDisplay.WatchListResults;
using Presentation.Docking;
using Presentation.Properties;
using Presentation.Workspace;
using Resources = Presentation.Properties.Resources;
using Services.WatchLists;
using Data.Analytics;
using Common.Resources;
using WPFComponents.WPFGrid;

namespace Presentation.ProjectTree
{
    internal class ProjectWatchList : ProjectNode
    {
        /// <summary>
        /// Left-to-right mark placed after the name so the " (count)" suffix keeps left-to-right
        /// order even when the name ends in right-to-left text.
        /// </summary>
        private const char UnicodeLeftToRight = '\u200E';
        private readonly ProjectState _project;
        private readonly WatchListData _watchListData;
        private readonly Guid _guid;
        private readonly WatchListItem _watchListItem;
        private readonly IEnumerable<WatchListSearchService.SearchTerm> _terms;
        private readonly IEnumerable<string> _selectedViews;

        public IEnumerable<WatchListSearchService.SearchTerm> Terms
        {
            get { return _terms; }
        }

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
            get { return _selectedViews; }
        }

        internal override bool CanOpen
        {
            // Same test that GetDataContents uses to choose between lazy results and an empty
            // content.
            get { return _watchListData.ResultsCount > 0; }
        }

        internal override void OnOpen()
        {
            var defaultWorkItem = WorkspaceManager.DefaultWorkItem;

            // Views are matched by this node's Guid, so a second open refocuses the existing view
            // instead of creating another.
            var view = defaultWorkItem.ViewContents.FirstOrDefault(v => v.Guid == Guid);

            if (view == null)
            {
                var controller = ViewControllerFactory.Create<WatchListResultsViewContent, WatchListResultsController>(defaultWorkItem);

                controller.ViewContent.Guid = Guid;
                controller.ViewContent.Title = Text;

                // Subscribed only when a view is created here; OnProjectClosed removes it once
                // this node's project closes.
                ProjectService.ProjectClosed += OnProjectClosed;

                // With results this is a lazy content whose loader calls GetWatchListSearchData;
                // without results it is an empty content built from two nulls.
                controller.Display(GetDataContents(Infrastructure.DisplayMethod.View).FirstOrDefault(), Infrastructure.DisplayMethod.View);

                view = controller.ViewContent;
            }

            defaultWorkItem.ShowView(view, ViewStyle.Docking, DockingState.DockBottom);
            defaultWorkItem.FocusView(view);
        }

        void OnProjectClosed(object sender, ProjectEventArgs e)
        {
            // ProjectClosed is raised for every project, so unrelated projects are ignored and
            // leave the handler attached.
            if (e.ProjectState.Guid == _project.Guid)
            {
                var defaultWorkItem = WorkspaceManager.DefaultWorkItem;

                var view = defaultWorkItem.ViewContents.FirstOrDefault(v => v.Guid == Guid);

                if (view != null)
                {
                    view.Close();
                }

                ProjectService.ProjectClosed -= OnProjectClosed;
            }  
        }

        public override Guid Guid
        {
            get { return _guid; }
        }

        public ProjectWatchList(WatchListData watchListData, ProjectState project)
            : base(ProjectNodeType.WatchList, TrimName(watchListData.WatchListName) + UnicodeLeftToRight + " (" + watchListData.ResultsCount + ")")
        {
            WatchListId = watchListData.WatchListId;
            _watchListData = watchListData;
            // Keeps the label's count in step with the data; see OnWatchListResultsChanged.
            _watchListData.ResultsChanged += OnWatchListResultsChanged;

            _project = project;

            _watchListItem = WatchListsService.LoadByGuid(WatchListId);

            // When no watch list item is found for the id, construction stops here: terms,
            // guid and selected views keep their defaults, so Guid is empty.
            if (_watchListItem == null)
            {
                return;
            }

            // Entries with empty values are skipped, and the string flags go through
            // Boolean.Parse, which accepts only "true" or "false" in any case. The query is
            // deferred, so it runs each time Terms is enumerated.
            _terms = _watchListItem.Entries
                                 .Where(t => !String.IsNullOrEmpty(t.EntryValue))
                                 .Select(e => new WatchListSearchService.SearchTerm(e.EntryValue,
                                                                                    Boolean.Parse(e.MatchCase),
                                                                                    Boolean.Parse(e.FindWholeWordOnly)));

            _project = project;

            // A new Guid per node instance, so two nodes for the same watch list id key separate
            // views.
            _guid = Guid.NewGuid();

            _project = project;

		    // Example: "Grid,Chart" yields "grid" and "chart"; parts are not trimmed, so a space
		    // after a comma stays in the tag.
		    var viewTags = _watchListItem.SelectedViewTags.Split(',');
			_selectedViews = viewTags.Select(s => s.ToLower());
      }

        private static string TrimName(string name)
        {
            var trimmedTitle = name.Trim();
            // A name of exactly 30 characters after trimming is returned unchanged.
            if (trimmedTitle.Length > 30)
            {
                var trimmedName = trimmedTitle.Substring(0, 30);
                return string.Format("{0} ...", trimmedName);
            }

            return trimmedTitle;
        }

        public Guid WatchListId { get; private set; }

        public bool IsAutoLoading { get; private set; }

        private void OnWatchListResultsChanged(object sender, EventArgs e)
        {
            // ResultsChanged may arrive on another thread; the call is re-posted asynchronously to
            // the UI thread and the re-posted call sets Text.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall<object, EventArgs>(OnWatchListResultsChanged, sender, e);
                return;
            }

			Text = TrimName(_watchListData.WatchListName) + UnicodeLeftToRight + " (" + _watchListData.ResultsCount + ")";
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (CanOpen)
            {
                // Wrapping in a lazy content defers the binder query until the view asks for the
                // data.
                yield return
                    new LazyLoadDataContent<WatchListResultsBinder.WatchListSearchDataContent>("WatchListResultsView",
                                                                                               GetWatchListSearchData);

                // Stops here so the empty fallback below is not also yielded.
                yield break;
            }

            yield return new WatchListResultsBinder.WatchListSearchDataContent(null, null);
        }

        private WatchListResultsBinder.WatchListSearchDataContent GetWatchListSearchData()
        {
            return WatchListResultsBinder.GetData(_project, WatchListId.ToString());
        }
    }

    internal class ProjectActivityAnalyticsEmails : ProjectNode
    {
        public ProjectActivityAnalyticsEmails(ProjectState projectState) : base(ProjectNodeType.ActivityAnalyticsEmails, ResourceService.GetString("GlobalEmails"))
        {
            // One child node per key in the project's analytics emails.
            foreach (var item in projectState.DataStore.AnalyticsEmails)
            {
                Nodes.Add(new ProjectActivityAnalyticsEmail(projectState, item.Key));
            }
        }
    }

    internal class ProjectActivityAnalytics : ProjectNode
    {
        private readonly ProjectState _projectState;
        /// <summary>
        /// Generated once per instance and returned by Guid.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        /// <summary>
        /// The count in the label is read once, at construction.
        /// </summary>
        public ProjectActivityAnalytics(ProjectState projectState) : base(ProjectNodeType.ActivityAnalytics, string.Format("{0} ({1})", ResourceService.GetString("ActivityAnalytics"), projectState.DataStore.AnalyticsActivities.Count))
        {
            _projectState = projectState;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Only the View display method produces content; any other method yields nothing.
            if (displayMethod == Infrastructure.DisplayMethod.View)
            {
                // The table is built eagerly here; the lazy wrapper only hands it back.
                var table = GetTable(_projectState);
                if (table != null)
                {
                    yield return new LazyLoadDataContent<ITableData>("WPFTable", () => table);
                }
            }
        }

        public static ITableData GetTable(ProjectState projectState)
        {
            var i = 0;
            // The captured counter numbers activities 1, 2, 3 in sequence order, and ToList runs
            // the query once so each number is assigned only once.
            var viewModels = projectState.DataStore.AnalyticsActivities.Select(a => WPFComponents.ModelPresenter.AnalyticsActivityModelVM.FromAnalyticsActivity(a, ++i)).ToList();

            if (!viewModels.Any())
            {
                // No activities gives null, and GetDataContents then yields nothing.
                return null;
            }

            var table = ModelBinder.BindAnalyticsActivityTable(projectState.Guid, viewModels);
            return table;
        }

        public static ITableData GetFilterTable(ProjectState projectState)
        {
            var i = 0;
            // Same numbering as GetTable, bound through the filter-table variant of the binder.
            var viewModels = projectState.DataStore.AnalyticsActivities.Select(a => WPFComponents.ModelPresenter.AnalyticsActivityModelVM.FromAnalyticsActivity(a, ++i)).ToList();

            if (!viewModels.Any())
            {
                return null;
            }

            var table = ModelBinder.BindAnalyticsActivityFilterTable(projectState.Guid, viewModels);
            return table;
        }

        public override Guid Guid
        {
            get { return _id; }
        }

        /// <summary>
        /// Always openable, even when there are no activities to show.
        /// </summary>
        internal override bool CanOpen { get { return true; } }
    }
}
