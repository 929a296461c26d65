/*
 * A project tree node groups a project's active watch lists, keeps one ProjectWatchList child per
 * list, and keeps each list's search results current as models, tagged nodes and the lists
 * themselves change. The constructor subscribes to tag actions, to the data store's model
 * collections and their models, to project closing and to the active watch list collection. Every
 * change handler follows the same path: it matches each child's comma-separated SelectedViewTags
 * against a model type name or tag, reruns WatchListSearchService for that item, and replaces the
 * item's old results (found by ItemId) with the new ones. Opening the node creates or reuses a
 * docked results view keyed by this node's Guid. Closing the project releases the handlers and the
 * view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Common.Resources;
using Data;
using Data.Files;
using Data.Models;
using Data.Store;
using Data.Tags;
using WPFComponents.DataBinding.WatchListResults;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces;
using Infrastructure.Interfaces.Data;
using Logic;
using Logic.DataContent;
using Logic.Services.Project;
using Logic.Services.WatchLists;
using Microsoft.Practices.Prism.Events;
using Services;
using Utils.Collections;
using WPFComponents.Core;
using WPFComponents.DataDisplay.WatchListResults;
using WPFComponents.Docking;
using WPFComponents.Workspace;

namespace WPFComponents.ProjectTree
{

    /// <summary>
    /// Project watch lists node holder
    /// </summary>
    internal class ProjectWatchLists : ProjectNode
    {
        /// <summary>
        /// All watch lists
        /// </summary>
        private readonly ObservableList<WatchListData> _watchLists;
        /// <summary>
        /// Project
        /// </summary>
        private readonly ProjectState _project;
        /// <summary>
        /// Unique id of nodes
        /// </summary>
        private readonly Guid _guid;
        /// <summary>
        /// Event Aggregator
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Children nodes
        /// </summary>
        private ObservableCollection<ProjectWatchList> _children = new ObservableCollection<ProjectWatchList>();

        #region Constructors

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="project">Project</param>
        public ProjectWatchLists(ProjectState project)
            : base(ProjectNodeType.WatchLists, String.Format("{0} ({1})", ResourceService.GetString("WatchListEditorWatchLists"), project.ActiveWatchLists.Count))
        {
            // The service is looked up before anything is subscribed, so a missing aggregator
            // throws while no handlers are attached yet.
            _eventAggregator = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<IEventAggregator>();

            if (_eventAggregator == null)
            {
                throw new Exception("IEventAggregator is missing");
            }

            // A new Guid is made for each instance; OnOpen and OnProjectClosed use it to find this
            // node's results view, so each node instance owns at most one view.
            _guid = Guid.NewGuid();

            _project = project;
            // Tag events arrive for every project; OnTagAction drops those whose ProjectId is not
            // this project's Guid.
            _eventAggregator.GetEvent<TagActionEvent>().Subscribe(OnTagAction);
            // Hooks the store, its current collections and their models before _children is filled
            // from the active lists.
            RegisterModelCollections();
            ProjectService.ProjectClosing += ProjectClosing;

            _watchLists = project.ActiveWatchLists;
            // Later additions and removals of active lists add or remove child nodes through
            // WatchListsOnCollectionChanged.
            _watchLists.CollectionChanged += WatchListsOnCollectionChanged;

            // Registers this project's lists with the search service; ProjectClosing removes them
            // again.
            WatchListSearchService.AddActiveWatchLists(_project);

            // Replaces the collection made by the field initializer with one ProjectWatchList per
            // current list, in the same order as the active lists.
            _children = new ObservableCollection<ProjectWatchList>(_watchLists.Select(watchList => new ProjectWatchList(watchList, _project)));
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only when the project has at least one active watch list; OnOpen and
        /// GetDataContents both branch on it.
        /// </summary>
        internal override bool CanOpen
        {
            get { return (_watchLists.Count > 0); }
        }

        /// <summary>
        /// Called when user want to open item
        /// </summary>
        internal override void OnOpen()
        {
            if (!CanOpen) return;

            var workItem = WorkspaceManager.DefaultWorkItem;

            // An existing view with this node's Guid is reused, so opening the node again does not
            // create a second results view.
            var activeWatchListResult = workItem.ViewContents.FirstOrDefault(v => v.Guid == Guid);
            if (activeWatchListResult == null)
            {
                var controller = ViewControllerFactory.Create<WatchListResultsViewContent, WatchListResultsController>(workItem);
                controller.ViewContent.Guid = Guid;
                // The title shows the total result count at creation time, e.g. lists with 3 and 5
                // results give "(8)".
                controller.ViewContent.Title = String.Format("{0} ({1})", ResourceService.GetString("WatchListsAllResults"), _watchLists.Sum(l => l.ResultsCount));
                

                // Subscribed only when a new view is created; OnProjectClosed removes this handler
                // once its project closes.
                ProjectService.ProjectClosed += OnProjectClosed;

                // With CanOpen true, GetDataContents yields a single lazily loaded content, which
                // is the one displayed here.
                controller.Display(GetDataContents(DisplayMethod.ToQueryResults).FirstOrDefault(), DisplayMethod.ToQueryResults, false);

                activeWatchListResult = controller.ViewContent;
            }

            // Both a new view and a reused one are shown docked at the bottom.
            workItem.ShowView(activeWatchListResult, ViewStyle.Docking, DockingState.DockBottom);
        }
        #endregion

        private void OnProjectClosed(object sender, ProjectEventArgs e)
        {
            // ProjectClosed is raised for every project; only this project's close removes the
            // view and the handler.
            if (e.ProjectState.Guid == _project.Guid)
            {
                var workItem = WorkspaceManager.DefaultWorkItem;

                var activeWatchListResult = workItem.ViewContents.FirstOrDefault(v => v.Guid == Guid);
                if (activeWatchListResult != null)
                {
                    activeWatchListResult.Close(false);
                }

                ProjectService.ProjectClosed -= OnProjectClosed;
            }
        }

        /// <summary>
        /// Unique id of nodes
        /// </summary>
        public override Guid Guid
        {
            get { return _guid; }
        }

        /// <summary>
        /// Handles tag actions
        /// </summary>
        /// <param name="eventArgs">Event arguments</param>
        private void OnTagAction(TagActionEventArgs eventArgs)
        {
            // Tag actions for other projects are ignored.
            if (!_project.Guid.Equals(eventArgs.ProjectId))
            {
                return;
            }

            foreach (ProjectWatchList pwatchList in _children)
            {
                // Matching is case-insensitive but entries are not trimmed, e.g. SelectedViewTags
                // "Invoice,Contract" matches tag "contract", while "Invoice, Contract" yields "
                // contract" and does not.
                if (pwatchList.WatchListItem.SelectedViewTags.Split(',').Select(s => s.ToLower()).Contains(eventArgs.Tag.ToLower()))
                {
                    switch (eventArgs.Action)
                    {
                        case TagAction.Added:
                            {
                                // Later property changes of the newly tagged node go to
                                // NodePropertyChanged; the Removed case detaches it.
                                eventArgs.Node.PropertyChanged += NodePropertyChanged;
                                var results = WatchListSearchService.SearchNodeByTerms(eventArgs.Node, pwatchList.Terms, _project);

                                // A node with no hits adds nothing to this list's results.
                                if (results.Count() == 0)
                                {
                                    break;
                                }

                                foreach (SearchResult result in results)
                                {
                                    pwatchList.WatchListData.Results.Add(result);
                                }
                                break;
                            }

                        case TagAction.Removed:
                            {
                                eventArgs.Node.PropertyChanged -= NodePropertyChanged;

                                var elements = new List<int>();
                                // Indices of all results for the untagged node are taken in
                                // descending order so each RemoveAt leaves the remaining indices
                                // valid, e.g. matches at 1 and 4 are removed as 4, then 1.
                                elements.AddRange(pwatchList.WatchListData.Results.Select((item, index) => new { Item = item, Index = index }).Where(r => r.Item.ItemId == eventArgs.Node.Id).OrderByDescending(i => i.Index).Select(i => i.Index));
                                foreach (int id in elements)
                                {
                                    pwatchList.WatchListData.Results.RemoveAt(id);
                                }
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Handles model changes (add/remove)
        /// </summary>
        /// <param name="sender">Data store models collection</param>
        /// <param name="e">Event arguments</param>
        private void ModelStoreCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Store-level changes only attach or detach the per-collection CollectionChanged
            // handler for collections added or removed.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IModelCollection modelCollection in e.NewItems)
                    {
                        modelCollection.CollectionChanged += ModelCollectionCollectionChanged;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IModelCollection modelCollection in e.OldItems)
                    {
                        modelCollection.CollectionChanged -= ModelCollectionCollectionChanged;
                    }
                    break;
                // Replace and Move are ignored, so a replaced collection keeps no handler from
                // this node.
                case NotifyCollectionChangedAction.Reset:
                    // After a Reset the old items are not reported, so all handlers are dropped
                    // and the store, every current collection and its models are subscribed again.
                    UnregisterModelCollections();
                    RegisterModelCollections();
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        /// <summary>
        /// Handles model collection changed (add/remove)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void ModelCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Events from senders that are not model collections are ignored.
            var modelCollection = sender as IModelCollection;
            if (modelCollection == null)
            {
                return;
            }

            // The collection's model type name, lowercased, is compared with each list's view
            // tags, e.g. a collection of Person models matches a list tagged "person".
            var modelName = modelCollection.ModelType.Name.ToLower();
            
            foreach (ProjectWatchList pwatchList in _children)
            {
                if (pwatchList.WatchListItem.SelectedViewTags.Split(',').Select(s => s.ToLower()).Contains(modelName))
                {
                    switch (args.Action)
                    {                
                        case NotifyCollectionChangedAction.Add:

                            // Hits for all added models are gathered first, then appended to the
                            // list's results.
                            var searchResults = new List<SearchResult>();

                            foreach (Model model in args.NewItems)
                            {
                                searchResults.AddRange(WatchListSearchService.SearchModelByTerms(model, pwatchList.Terms, _project));
                                // Added models also get the property handler, so later edits rerun
                                // the search for them.
                                model.PropertyChanged += ModelPropertyChanged;
                            }

                            foreach (SearchResult searchResult in searchResults)
                            {
                                pwatchList.WatchListData.Results.Add(searchResult);
                            }

                            break;

                        case NotifyCollectionChangedAction.Remove:
                            // For each removed model the property handler is detached and all of
                            // its results are removed, highest index first.
                            foreach (Model model in args.OldItems)
                            {
                                var id = model.Id;

                                model.PropertyChanged -= ModelPropertyChanged;

                                var elements = new List<int>();

                                elements.AddRange(pwatchList.WatchListData.Results.Select((item, index) => new { Item = item, Index = index }).Where(r => r.Item.ItemId == id).OrderByDescending(i => i.Index).Select(i => i.Index));
                                foreach (int number in elements)
                                {
                                    pwatchList.WatchListData.Results.RemoveAt(number);
                                }
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches NodePropertyChanged from every node under every tag in the store's TaggedFiles;
        /// any exception ends the walk and is swallowed, so ProjectClosing still goes on to unhook
        /// the model collections.
        /// </summary>
        public void UnregisterTaggedCollections()
        {
            try
            {
                foreach (Tag tag in _project.DataStore.TaggedFiles.Cast<Tag>())
                {
                    foreach (Node node in tag)
                    {
                        node.PropertyChanged -= NodePropertyChanged;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hooks the store-level event, each collection now in the store and each of its models.
        /// </summary>
        private void RegisterModelCollections()
        {
            // The store-level handler comes first, then each current collection and each model in
            // it; UnregisterModelCollections undoes the same three levels.
            _project.DataStore.Models.CollectionChanged += ModelStoreCollectionChanged;
            foreach (IModelCollection modelCollection in _project.DataStore.Models)
            {
                modelCollection.CollectionChanged += ModelCollectionCollectionChanged;
                foreach (Model model in modelCollection)
                {
                    model.PropertyChanged += ModelPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Detaches the collection and model handlers and then the store-level handler; an
        /// exception stops the remaining detaching and is swallowed.
        /// </summary>
        public void UnregisterModelCollections()
        {
            try
            {
                foreach (IModelCollection modelCollection in _project.DataStore.Models)
                {
                    modelCollection.CollectionChanged -= ModelCollectionCollectionChanged;

                    foreach (Model model in modelCollection)
                    {
                        model.PropertyChanged -= ModelPropertyChanged;
                    }
                }
                _project.DataStore.Models.CollectionChanged -= ModelStoreCollectionChanged;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles property changes (for watch list results update)
        /// </summary>
        /// <param name="sender">Model</param>
        /// <param name="args">Event arguments</param>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            var model = sender as Model;
            if (model == null)
            {
                return;
            }

            // The model's runtime type name is what is compared with the view tags.
            var modelName = model.GetType().Name.ToLower();

            foreach (ProjectWatchList pwatchList in _children)
            {
                if (pwatchList.WatchListItem.SelectedViewTags.Split(',').Select(s => s.ToLower()).Contains(modelName))
                {
                    // The model is searched again, its old results are removed by ItemId and the
                    // new hits are appended; with no hits the model simply drops out of the list.
                    var results = WatchListSearchService.SearchModelByTerms(model, pwatchList.Terms, _project);
                    var elements = new List<int>();
                    // Descending indices keep each RemoveAt from shifting entries not yet removed.
                    elements.AddRange(pwatchList.WatchListData.Results.Select((item, index) => new { Item = item, Index = index }).Where(r => r.Item.ItemId == model.Id).OrderByDescending(i => i.Index).Select(i => i.Index));
                    foreach (int id in elements)
                    {
                        pwatchList.WatchListData.Results.RemoveAt(id);
                    }

                    if (results.Count() != 0)
                    {
                        foreach (SearchResult result in results)
                        {
                            pwatchList.WatchListData.Results.Add(result);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Handles property changes (for tagged nodes watch list results update)
        /// </summary>
        /// <param name="sender">Node</param>
        /// <param name="args">Event arguments</param>
        private void NodePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Changes to MetaData do not rerun the search.
            if (args.PropertyName == "MetaData")
            {
                return;
            }

            var node = sender as Node;
            if (node == null)
            {
                return;
            }

            // Only the node's first tag is matched; an untagged node is ignored.
            var tag = node.Tags.FirstOrDefault();
            if (tag == null)
            {
                return;
            }

            foreach (ProjectWatchList pwatchList in _children)
            {
                if (pwatchList.WatchListItem.SelectedViewTags.Split(',').Select(s => s.ToLower()).Contains(tag.ToLower()))
                {
                    // Same replace strategy as ModelPropertyChanged: search the node, drop its old
                    // results by Id, append the new ones.
                    var results = WatchListSearchService.SearchNodeByTerms(node, pwatchList.Terms, _project);

                    var elements = new List<int>();
                    elements.AddRange(pwatchList.WatchListData.Results.Select((item, index) => new { Item = item, Index = index }).Where(r => r.Item.ItemId == node.Id).OrderByDescending(i => i.Index).Select(i => i.Index));
                    foreach (int id in elements)
                    {
                        pwatchList.WatchListData.Results.RemoveAt(id);
                    }

                    if (results.Count() != 0)
                    {
                        foreach (SearchResult result in results)
                        {
                            pwatchList.WatchListData.Results.Add(result);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Project selector closing event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProjectClosing(object sender, ProjectEventArgs e)
        {
            // Only the closing of this node's project tears down its search registration and
            // handlers.
            if (_project != null && _project.Guid == e.ProjectState.Guid)
            {
                WatchListSearchService.RemoveAllProjectWatchLists(_project);
                ProjectService.ProjectClosing -= ProjectClosing;
                UnregisterTaggedCollections();
                UnregisterModelCollections();
            }
        }

        /// <summary>
        /// Event Handler of WatchLists Collection on items added or removed
        /// </summary>
        /// <param name="sender">object raising this event</param>
        /// <param name="e">event arguments</param>
        private void WatchListsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handling is moved to the UI thread by calling this handler again there and
            // returning.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<object, NotifyCollectionChangedEventArgs>(WatchListsOnCollectionChanged, sender, e);
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // New child nodes are added to the tree, which is expanded so they are
                    // visible.
                    var watchlist = e.NewItems.Cast<WatchListData>().Select(watchList => new ProjectWatchList(watchList, _project));
                    Nodes.AddRange(watchlist.ToArray());
                    Expand();
                    foreach (var pwatchlist in watchlist)
                    {
                        _children.Add(pwatchlist);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        // Collects the tree indices of children whose WatchListId belongs to a
                        // removed list; removing highest first keeps lower indices valid, and the
                        // same index is removed from _children, which relies on both collections
                        // holding the children in the same order.
                        var arrayListList = Nodes.Cast<ProjectWatchList>().Where(pwl => e.OldItems.Cast<WatchListData>().Any(wld => wld.WatchListId == pwl.WatchListId)).Select(pwl => pwl.Index);
                        foreach (var i in arrayListList.OrderByDescending(i => i))
                        {
                            var projectWatchList = Nodes[i] as ProjectWatchList;
                            if (projectWatchList != null)
                            {
                                Nodes.RemoveAt(i);
                                _children.RemoveAt(i);
                            }
                        }
                    }
                    break;
            }

            if (_project != null)
            {
                // The header count is refreshed from the number of children after each add or
                // remove.
                Text = String.Format("{0} ({1})", ResourceService.GetString("WatchListEditorWatchLists"), _children.Count);
            }
        }

        /// <summary>
        /// Yields exactly one data content: lazily loaded watch list results when there are active
        /// lists, otherwise an empty search content.
        /// </summary>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (CanOpen)
            {
                // WatchListResultsBinder.GetData runs only when the content is loaded, not when
                // this method yields.
                yield return new LazyLoadDataContent<WatchListResultsBinder.WatchListSearchDataContent>("WatchListResultsView", () => WatchListResultsBinder.GetData(_project, null), null);
            }
            else
            {
                yield return new WatchListResultsBinder.WatchListSearchDataContent(null, null);
            }
        }
    }
}
