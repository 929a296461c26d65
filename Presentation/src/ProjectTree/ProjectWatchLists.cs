/*
 * Builds the project-tree node that groups a project's active watch lists and keeps each list's
 * search results in step with the project's data. The constructor subscribes to tag actions, to
 * the model store, to every model collection and model, and to project closing. Each change
 * handler runs the WatchListSearchService search again for the watch lists whose view tags match,
 * then replaces or appends entries in that list's WatchListData.Results, matched by item Id.
 * Per-list state lives in _children, which is built from the project's ActiveWatchLists. OnOpen
 * creates a single docked results view keyed by this node's Guid, and that view is closed when the
 * project closes.
 */
namespace Presentation.ProjectTree
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    using Data;
    using Data.Files;
    using Data.Models;
    using Data.Store;
    using Data.Tags;

    using Infrastructure;
    using Infrastructure.Events.Project;
    using Infrastructure.Interfaces.Data;

    using Logic.DataContent;
    using Logic.Services.Project;
    using Logic.Services.WatchLists;

    using Zalvetor.Common.Services.Infrastructure;

    using Presentation.Core;
    using Presentation.DataBinding.WatchListResults;
    using Presentation.DataDisplay.WatchListResults;
    using Presentation.Docking;
    using Presentation.Workspace;

    using Common.Resources;

    using Microsoft.Practices.Prism.Events;

    using Utils.Collections;

    using WatchListSearchDataContent = Presentation.DataBinding.WatchListResults.WatchListResultsBinder.WatchListSearchDataContent;

    /// <summary>
    /// ProjectWatchLists class for watchlist node in project tree
    /// </summary>
    internal class ProjectWatchLists : ProjectNode
    {
        #region Members

        /// <summary>
        /// observableCollection of watchlists nodes in tree
        /// </summary>
        private ObservableCollection<ProjectWatchList> _children = new ObservableCollection<ProjectWatchList>();
        
        /// <summary>
        /// observableCollection of watchlists
        /// </summary>
        private readonly ObservableList<WatchListData> _watchLists;

        /// <summary>
        /// unique identifier
        /// for this instance
        /// </summary>
        private readonly Guid _guid;

        /// <summary>
        /// found event aggregator instance
        /// </summary>
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// ProjectState instance of this tagsCollection
        /// </summary>
        private readonly ProjectState _project;

        #endregion

        #region Constructor

        /// <summary>
        /// constructor for ProjectWatchLists class
        /// </summary>
        /// <param name="project">this tag belong to</param>
        public ProjectWatchLists(ProjectState project)
            : base(
                ProjectNodeType.WatchLists,
                string.Format("{0} ({1})", ResourceService.GetString("WatchListEditorWatchLists"), project.ActiveWatchLists.Count))
        {
            // The aggregator is resolved once here and used only to subscribe to TagActionEvent;
            // if it cannot be found, construction fails with an exception.
            this._eventAggregator = ServiceManager.Get<IEventAggregator>();
            if (this._eventAggregator == null)
            {
                throw new Exception("IEventAggregator is missing");
            }

            // A fresh Guid per instance keys the results view in OnOpen and OnProjectClosed, so
            // two instances for the same project would open separate views.
            this._guid = Guid.NewGuid();
            this._project = project;

            // Tag events are raised for every project; OnTagAction drops those whose ProjectId is
            // not this project's Guid.
            this._eventAggregator.GetEvent<TagActionEvent>().Subscribe(this.OnTagAction);
            // The store handler only reacts to collections added, removed or reset later, so the
            // collections already in the store, and each model inside them, are hooked directly
            // below.
            this._project.DataStore.Models.CollectionChanged += this.ModelStoreCollectionChanged;
            foreach (IModelCollection modelCollection in this._project.DataStore.Models)
            {
                modelCollection.CollectionChanged += this.ModelCollectionCollectionChanged;
                foreach (Model model in modelCollection)
                {
                    model.PropertyChanged += this.ModelPropertyChanged;
                }
            }

            // The closing handler compares project Guids and detaches the project-level
            // subscriptions when this node's project closes.
            ProjectService.ProjectClosing += this.ProjectClosing;
            // This is the project's own ActiveWatchLists instance, so watch lists added or removed
            // elsewhere reach WatchListsOnCollectionChanged.
            this._watchLists = project.ActiveWatchLists;

            this._watchLists.CollectionChanged += this.WatchListsOnCollectionChanged;
            // Registers the project's active watch lists with the search service; ProjectClosing
            // later calls RemoveAllProjectWatchLists to undo this.
            WatchListSearchService.AddActiveWatchLists(this._project);
            // Replaces the empty collection from the field initializer with one child per current
            // watch list, in the same order as _watchLists.
            this._children = new ObservableCollection<ProjectWatchList>(this._watchLists.Select(watchList => new ProjectWatchList(watchList, this._project)));
        }

        #endregion

        #region Properties

        #region CanOpen

        /// <summary>
        /// define is this node can be open
        /// </summary>
        internal override bool CanOpen
        {
            get
            {
                // With no watch lists the node cannot open, OnOpen returns at once and
                // GetDataContents yields an empty content.
                return this._watchLists.Count > 0;
            }
        }

        #endregion

        #region Guid

        /// <summary>
        /// getter for the unique identifier of this instance
        /// </summary>
        public override Guid Guid
        {
            get
            {
                return this._guid;
            }
        }
        #endregion

        #endregion
        
        #region Methods
       
        #region OnOpen

        /// <summary>
        /// Open WatchListResults
        /// </summary>
        internal override void OnOpen()
        {
            if (!this.CanOpen)
            {
                return;
            }

            var defaultWorkItem = WorkspaceManager.DefaultWorkItem;

            // Looks for a view already carrying this node's Guid, so repeated opens reuse one view
            // instead of creating another.
            IViewContent viewContent = defaultWorkItem.ViewContents.FirstOrDefault(v => v.Guid == this.Guid);

            if (viewContent == null)
            {
                var viewController = ViewControllerFactory.Create<WatchListResultsViewContent, WatchListResultsController>(defaultWorkItem);

                // The Guid must be set before anything else looks the view up, because OnOpen and
                // OnProjectClosed find it only by this value.
                viewController.ViewContent.Guid = this.Guid;

                // The title adds up ResultsCount across all watch lists; for example, lists with 3
                // and 5 results give the localized caption followed by "(8)".
                viewController.ViewContent.Title = string.Format("{0} ({1})", ResourceService.GetString("WatchListsAllResults"), this._watchLists.Sum(l => l.ResultsCount));

                // Subscribed only when a view is created, and OnProjectClosed detaches itself, so
                // each created view pairs with one subscription.
                ProjectService.ProjectClosed += this.OnProjectClosed;

                // CanOpen is true here, so the first content is the lazy-load content from
                // GetDataContents.
                viewController.Display(this.GetDataContents(DisplayMethod.SwitchTo).FirstOrDefault(), DisplayMethod.SwitchTo);

                viewContent = viewController.ViewContent;
            }

            // Runs for both a reused and a new view, docking it at the bottom of the default work
            // item.
            defaultWorkItem.ShowView(viewContent, ViewStyle.Docking, DockingState.DockBottom);
        }
        #endregion

        #region OnProjectClosed

        /// <summary>
        /// close view once this project close
        /// </summary>
        /// <param name="sender">object that called this method</param>
        /// <param name="e">close project event args</param>
        private void OnProjectClosed(object sender, ProjectEventArgs e)
        {
            // Closing events for other projects leave the view open and the subscription in place.
            if (e.ProjectState.Guid == this._project.Guid)
            {
                var defaultWorkItem = WorkspaceManager.DefaultWorkItem;

                IViewContent viewContent = defaultWorkItem.ViewContents.FirstOrDefault(v => v.Guid == this.Guid);

                if (viewContent != null)
                {
                    viewContent.Close(false);
                }

                // unregister this event
                ProjectService.ProjectClosed -= this.OnProjectClosed;
            }
        }
        #endregion

        #region OnTagAction

        /// <summary>
        /// handle tag actions
        /// </summary>
        /// <param name="eventArgs">event args</param>
        private void OnTagAction(TagActionEventArgs eventArgs)
        {
            // Only tag changes in this node's project affect its watch lists.
            if (!this._project.Guid.Equals(eventArgs.ProjectId))
            {
                return;
            }

            foreach (ProjectWatchList projectWatchList in this._children)
            {
                // SelectedViewTags is a comma-separated string. Entries are lowercased and
                // compared as they stand, without trimming, so a stored " b" does not match the
                // tag "b".
                var viewTags = projectWatchList.WatchListItem.SelectedViewTags.Split(',');

                if (viewTags.Select(s => s.ToLower()).Contains(eventArgs.Tag.ToLower()))
                {
                    switch (eventArgs.Action)
                    {
                        case TagAction.Added:

                            // Hooks the tagged node so later edits re-run the search in
                            // NodePropertyChanged; the Removed branch detaches it again.
                            eventArgs.Node.PropertyChanged += this.NodePropertyChanged;
                           var results = WatchListSearchService.SearchNodeByTerms(eventArgs.Node, projectWatchList.Terms, this._project);
                            if (results.Count() == 0)
                            {
                                // A node with no hits adds nothing for this watch list; the
                                // remaining watch lists are still searched.
                                break;
                            }

                            // Hits are appended after existing results without checking for
                            // entries already present.
                            foreach (var searchResult in results)
                            {
                                projectWatchList.WatchListData.Results.Add(searchResult);
                            }
                            break;
                        case TagAction.Removed:
                            eventArgs.Node.PropertyChanged -= this.NodePropertyChanged;
                            // Collects the index of every result whose Item.Id equals the node's
                            // Id, highest first. Removing from the end keeps the lower indexes
                            // valid: hits at 1 and 4 are removed as 4, then 1.
                            var indexToRemove = new List<int>();
                            indexToRemove.AddRange(
                                from item in projectWatchList.WatchListData.Results.Select((item, index) => new { item, Index = index })
                                    .Where(i => i.item.Item.Id == eventArgs.Node.Id).OrderByDescending(i => i.Index)
                                    .Select(i => i.Index) select item);
                            foreach (
                                var index in indexToRemove)
                            {
                                projectWatchList.WatchListData.Results.RemoveAt(index);
                            }
                            break;
                    }
                }
            }
        }
        #endregion

        #region ModelStoreCollectionChanged

        /// <summary>
        /// Update results after a modelCollection is changed from the project.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ModelStoreCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Remove and Reset change subscriptions; Replace, Move and other actions
            // leave everything as it is.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the collection-level handler is attached here; the models already
                    // inside a new collection are not hooked by this branch.
                    foreach (IModelCollection newItem in e.NewItems)
                    {
                        newItem.CollectionChanged += this.ModelCollectionCollectionChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IModelCollection oldItem in e.OldItems)
                    {
                        oldItem.CollectionChanged -= this.ModelCollectionCollectionChanged;
                    }

                    break;
                // After a reset the old item list is gone, so everything is detached, the
                // store-level handler is attached again, and the collections now in the store
                // are hooked again.
                case NotifyCollectionChangedAction.Reset:
                    // UnregisterModelCollections also detaches this very handler from the store
                    // and every model's PropertyChanged handler, which is why the store handler is
                    // attached again on the next line.
                    this.UnregisterModelCollections();
                    this._project.DataStore.Models.CollectionChanged += this.ModelStoreCollectionChanged;
                    foreach (IModelCollection newItem in this._project.DataStore.Models)
                    {
                        newItem.CollectionChanged += this.ModelCollectionCollectionChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    break;
            }
          
        }

        /// <summary>
        /// Update results after a model collection was changed(should search model)
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The args.
        /// </param>
        private void ModelCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Only senders that are model collections are handled; any other sender is ignored.
            var modelCollection = sender as IModelCollection;

            if (modelCollection == null)
            {
                return;
            }

            // Compares the collection's declared model type name, lowercased, with the view tags;
            // for example, a type named Vehicle matches a view tag "vehicle" or "VEHICLE".
            var modelType = modelCollection.ModelType.Name.ToLower();

            foreach (ProjectWatchList projectWatchList in this._children)
            {
                var viewTags = projectWatchList.WatchListItem.SelectedViewTags.Split(',');

                // Watch lists whose view tags do not name this model type are left unchanged.
                if (!viewTags.Select(s => s.ToLower()).Contains(modelType))
                {
                    continue;
                }

                switch (args.Action)
                {
                    case NotifyCollectionChangedAction.Add:

                        // Hits for every added model are gathered first and then appended in one
                        // pass, in the order the models arrived.
                        var itemsFound = new List<SearchResult>();

                        foreach (Model newItem in args.NewItems)
                        {
                            itemsFound.AddRange(
                                WatchListSearchService.SearchModelByTerms(newItem, projectWatchList.Terms, this._project));

                            // Each added model is hooked so that later property changes refresh
                            // its results through ModelPropertyChanged.
                            newItem.PropertyChanged += this.ModelPropertyChanged;
                        }

                        foreach (var item in itemsFound)
                        {
                            projectWatchList.WatchListData.Results.Add(item);
                        }

                        break;
                    case NotifyCollectionChangedAction.Remove:

                        // index to remove
                        foreach (Model oldItem in args.OldItems)
                        {
                            // The Id is captured before the query so that the filter compares
                            // against this removed model.
                            Guid oldId = oldItem.Id;

                            oldItem.PropertyChanged -= this.ModelPropertyChanged;

                            var indexToRemove = new List<int>();

                            // Same descending-index pattern as for tags, so each RemoveAt leaves
                            // the indexes still to be removed pointing at the right entries.
                            indexToRemove.AddRange(
                                from item in projectWatchList.WatchListData.Results.Select(
                                    (item, index) => new { item, Index = index }).Where(i => i.item.Item.Id == oldId).OrderByDescending(i => i.Index)
                                    .Select(i => i.Index) select item);
                            foreach (var index in indexToRemove)
                            {
                                projectWatchList.WatchListData.Results.RemoveAt(index);
                            }
                        }

                        break;
                }
            }
        }
        #endregion

        #region UnregisterTaggedCollections

        /// <summary>
        /// Clean all events created for tagged files
        /// </summary>
        public void UnregisterTaggedCollections()
        {
            // Detaches NodePropertyChanged from each node of every tag in TaggedFiles. An
            // exception ends the walk at that point and is swallowed.
            try
            {
                foreach (Tag tag in this._project.DataStore.TaggedFiles.Cast<Tag>())
                {
                    foreach (Node node in tag)
                    {
                        node.PropertyChanged -= this.NodePropertyChanged;
                    }
                }
            }
            catch (Exception)
            {
                // workaround for the ProjectState.DataStore deleted in some events
            }
        }

        #endregion

        #region UnregisterModelCollections

        /// <summary>
        /// Clean all events created for models
        /// </summary>
        public void UnregisterModelCollections()
        {
            // Detaches the collection handler and every model handler, then the store handler
            // last. An exception stops the walk and is swallowed.
            try
            {
                foreach (IModelCollection newItem in this._project.DataStore.Models)
                {
                    newItem.CollectionChanged -= this.ModelCollectionCollectionChanged;
                    foreach (Model oldItem in newItem)
                    {
                        oldItem.PropertyChanged -= this.ModelPropertyChanged;
                    }
                }

                this._project.DataStore.Models.CollectionChanged -= this.ModelStoreCollectionChanged;
            }
            catch (Exception)
            {
                // workaround for the ProjectState.DataStore deleted in some events
            }
        }

        #endregion

        #region ModelPropertyChanged

        /// <summary>
        /// Update results after a model was changed(should search model and remove if changed in the meantime)
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The args.
        /// </param>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
         
            var model = sender as Model;
            if (model == null)
            {
                return;
            }

            // Uses the model's runtime type name, while ModelCollectionCollectionChanged uses the
            // collection's declared ModelType, so a derived model is matched by its own type name.
            string modelType = model.GetType().Name.ToLower();

            foreach (ProjectWatchList projectWatchList in this._children)
            {
                var viewTags = projectWatchList.WatchListItem.SelectedViewTags.Split(',');

                if (viewTags.Select(s => s.ToLower()).Contains(modelType))
                {
                    // The search runs before the old results are removed, and the new hits are
                    // appended afterwards, so an edited model's results move to the end of the
                    // list.
                    var results = WatchListSearchService.SearchModelByTerms(model, projectWatchList.Terms, this._project);

                    var indexToRemove = new List<int>();
                    // Indexes of this model's results, sorted highest first; the second sort gives
                    // the same order again.
                    indexToRemove.AddRange(
                        from item in projectWatchList.WatchListData.Results.Select((item, index) => new { item, index }).Where(i => i.item.Item.Id == model.Id).OrderByDescending(i => i.index).Select(i => i.index).OrderByDescending(i => i)
                        select item);

                    // remove old
                    foreach (var index in indexToRemove)
                    {
                        projectWatchList.WatchListData.Results.RemoveAt(index);
                    }

                    // The old entries are already gone at this point, so a model that no longer
                    // matches any term simply drops out of this watch list.
                    if (results.Count() == 0)
                    {
                       continue;      
                    }

                    // update with new
                    foreach (var searchResult in results)
                    {
                        projectWatchList.WatchListData.Results.Add(searchResult);
                    }
                }
            }
        }
        #endregion

        #region NodePropertyChanged

        /// <summary>
        /// Update results after a node was changed(Only for tags! This event is create in OnTagAction)
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The args.
        /// </param>
        private void NodePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // MetaData changes do not trigger a new search.
            if (args.PropertyName == "MetaData")
            {
                return;
            }

            var node = sender as Node;
            if (node == null)
            {
                return;
            }

            // Only the node's first tag is matched against view tags; a node with no tags is
            // ignored.
            var nodeTag = node.Tags.FirstOrDefault();

            if (nodeTag == null)
            {
                return;
            }

            foreach (ProjectWatchList projectWatchList in this._children)
            {
                var viewTags = projectWatchList.WatchListItem.SelectedViewTags.Split(',');

                if (viewTags.Select(s => s.ToLower()).Contains(nodeTag.ToLower()))
                {
                    // Same remove-then-append refresh as ModelPropertyChanged, but using the node
                    // search and the node's Id.
                    var results = WatchListSearchService.SearchNodeByTerms(node, projectWatchList.Terms, this._project);

                    var indexToRemove = new List<int>();
                    indexToRemove.AddRange(
                        from item in
                            projectWatchList.WatchListData.Results.Select((item, index) => new { item, index })
                                .Where(i => i.item.Item.Id == node.Id).OrderByDescending(i => i.index).Select(i => i.index)
                                .OrderByDescending(i => i) select item);

                    // remove old
                    foreach (var index in indexToRemove)
                    {
                        projectWatchList.WatchListData.Results.RemoveAt(index);
                    }
                   
                    // When the node no longer matches, its old results have already been removed
                    // and nothing replaces them.
                    if (results.Count() == 0)
                    {
                       continue;
                    }
                 
                    // add results
                    foreach (var searchResult in results)
                    {
                        projectWatchList.WatchListData.Results.Add(searchResult);
                    }
                }
            }
        }
        #endregion

        #region ProjectClosing

        /// <summary>
        /// Unregister from all events od this project
        /// </summary>
        /// <param name="sender">
        /// control
        /// </param>
        /// <param name="e">
        /// args of event
        /// </param>
        private void ProjectClosing(object sender, ProjectEventArgs e)
        {
            // Closing events for other projects are ignored, and this node stays subscribed for
            // its own project.
            if(this._project != null && this._project.Guid == e.ProjectState.Guid)
            {
                // delete active watchlist
                WatchListSearchService.RemoveAllProjectWatchLists(this._project);

                // Detaches itself first, then the tagged-node and model handlers; both unregister
                // methods swallow failures if the data store is no longer usable.
                ProjectService.ProjectClosing -= this.ProjectClosing;
                this.UnregisterTaggedCollections();
                this.UnregisterModelCollections();
            }
        }
        #endregion
        
        #region WatchListOnCollectionChanged

        /// <summary>
        /// Add or remove watchlist from view
        /// </summary>
        /// <param name="sender">
        /// sender
        /// </param>
        /// <param name="e">
        /// args
        /// </param>
        private void WatchListsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Collection changes may arrive off the UI thread; the call is handed to
            // SafeThreadCall and this pass returns, so the body runs only on the marshalled call.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(this.WatchListsOnCollectionChanged, sender, e);
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var newWatchLists = e.NewItems.Cast<WatchListData>().Select(watchList => new ProjectWatchList(watchList, this._project));
                    // New watch-list nodes are added to the tree and the node is expanded so they
                    // are visible.
                    this.Nodes.AddRange(newWatchLists.ToArray());
                    this.Expand();

                    foreach (ProjectWatchList watchList in newWatchLists)
                    {
                        this._children.Add(watchList);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:

                    if (e.OldItems != null)
                    {
                        // Finds the tree nodes whose WatchListId matches a removed WatchListData
                        // and takes their tree Index. Removing the highest index first keeps the
                        // others valid, and the same index is removed from _children, which relies
                        // on _children sharing positions with Nodes.
                        var watchListsToDelete = this.Nodes.Cast<ProjectWatchList>().Where(pwl => e.OldItems.Cast<WatchListData>().Any(wld => wld.WatchListId == pwl.WatchListId)).Select(pwl => pwl.Index);
                        foreach (var index in watchListsToDelete.OrderByDescending(i => i))
                        {
                            var watchList = this.Nodes[index] as ProjectWatchList;
                            if (watchList != null)
                            {
                                this.Nodes.RemoveAt(index);
                                this._children.RemoveAt(index);                      
                            }
                        }
                    }
                    break;
            }

            if (this._project != null)
            {
                // The caption count comes from _children, which should track the number of active
                // watch lists after each add or remove.
                this.Text = string.Format("{0} ({1})", ResourceService.GetString("WatchListEditorWatchLists"), this._children.Count);
            }
        }

        #endregion

        #region GetDataContent

        /// <summary>
        /// Get the watch lists data
        /// </summary>
        /// <returns>The watch list results data content</returns>
        private WatchListSearchDataContent GetWatchListData()
        {
            return WatchListResultsBinder.GetData(this._project, null);
        }

        /// <summary>
        /// get WatchListResultsData based on nodes selected in the nodeCollection
        /// </summary>
        /// <param name="displayMethod">displayMethod</param>
        /// <returns>DataContent</returns>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // As an iterator, nothing runs until it is enumerated, and exactly one content is
            // yielded either way. When watch lists exist, the lazy content for
            // "WatchListResultsView" calls GetWatchListData only when it is loaded. Otherwise an
            // empty content with null arguments is yielded.
            if (this.CanOpen)
            {
                yield return
                    new LazyLoadDataContent<WatchListSearchDataContent>(
                    "WatchListResultsView", this.GetWatchListData, null);
            }
            else
            {
                yield return new WatchListSearchDataContent(null, null);
            }
        }
        
        #endregion
        
        #endregion
    }
}
