/*
 * Keeps one project's watch-list search results current as the project's data changes, and shows
 * them as a tree node with one child node per watch list. Changes to model collections in the data
 * store, to single models, to tagged nodes and to translations each lead to handlers that re-run
 * WatchListSearchService for the affected item. Each re-run is made against every child whose
 * SelectedViewTags name the item's type or tag, and then adds, updates or removes entries in that
 * child's Results. The children searched are the ones held in a list that OnAddItem fills and
 * OnRemoveItem trims. Handlers are detached when this project closes or the node is disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Data;
using Data.Files;
using Data.Models;
using Data.Store;
using Data.Tags;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.DataContent;
using Logic.Services.Project;
using Logic.Services.WatchLists;
using Microsoft.Practices.Prism.Events;
using WPFComponents.Core;
using WPFComponents.DataBinding.WatchListResults;
using WPFComponents.DataDisplay.WatchListResults;
using WPFComponents.Docking;
using WPFComponents.Workspace;
using System.Windows;
using System.Collections.ObjectModel;
using Common.Resources;
using Utils.Collections;
using Utils.Search;

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Tree node for a project's watch lists; double-clicking it opens a docked view of all
    /// watch-list results.
    /// </summary>
    public class WatchListsNode : BaseCollectionNode
    {
        /// <summary>
        /// Same collection that is assigned to Collection; used here only to sum ResultsCount for
        /// the results view title.
        /// </summary>
        private readonly ObservableList<WatchListData> _watchLists;
        /// <summary>
        /// Every change handler loops over this list, so while it is empty no search results are
        /// touched.
        /// </summary>
        private readonly List<WatchListNode> _children = new List<WatchListNode>();
        /// <summary>
        /// Set to null in OnDispose; ProjectClosing checks for that null.
        /// </summary>
        private ProjectState _project;

        public WatchListsNode(ProjectState project, BaseNode parent)
            : base(project.Guid, project, parent, ResourceService.GetString("WatchListEditorWatchLists"),
                   "pack://application:,,,/WPFComponents;component/Resources/watchlist.png")
        {
            IsCountVisible = false;
            SyncNewItems = true;
            IsMainNode = true;
            _project = project;
            // Watch lists in this collection become the child nodes through OnAddItem and
            // OnRemoveItem.
            Collection = project.ActiveWatchLists;
            NodeCategory = TreeNodeCategories.WatchLists;
            EventAggregator.GetEvent<TagActionEvent>().Subscribe(OnTagAction);
            // Translation changes are handled on the UI thread.
            EventAggregator.GetEvent<global::Services.Translation.TranslationChangedEvent>().Subscribe(OnTranslationChanged, ThreadOption.UIThread);
            // The store-level event and the collections already in the store are hooked here;
            // later collections are attached when the store raises Add or Reset.
            RegisterModelCollections();
            // Detached again in ProjectClosing or OnDispose.
            ProjectService.ProjectClosing += ProjectClosing;
            _watchLists = project.ActiveWatchLists;
            // Registers this project's active watch lists with the search service; ProjectClosing
            // and OnDispose remove them.
            WatchListSearchService.AddActiveWatchLists(_project);
        }

        /// <summary>
        /// Collects the models whose Id appears in e.Owners and refreshes each one's results once.
        /// The HashSet means a model is refreshed only once even if its Id is listed twice in
        /// Owners.
        /// </summary>
        private void OnTranslationChanged(global::Services.Translation.TranslationChangedEventArgs e)
        {
            // With no watch lists, no refresh could change anything, so the scan of the store is
            // skipped.
            if(_children.Count == 0) {return;}
            var models = new HashSet<Model>();
            foreach (var collection in _project.DataStore.Models.ModelCollections)
            {
                foreach (Model model in collection)
                {
                    foreach (var guid in e.Owners)
                    {
                        if (model.Id == guid)
                        {
                            models.Add(model);
                        }
                    }
                }
            }
            foreach (var model in models)
            {
                RefreshResultsForModel(model);
            }
        }

        /// <summary>
        /// Reuses the results view whose Guid equals this node's Id if one is open; otherwise
        /// creates and fills one. Either way it is then shown docked at the bottom.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            e.Handled = true;
            var workItem = WorkspaceManager.DefaultWorkItem;
            var viewContent = workItem.ViewContents.FirstOrDefault(v => v.Guid == Id);
            if (viewContent == null)
            {
                var controller = ViewControllerFactory.Create<WatchListResultsViewContent, WatchListResultsController>(workItem);
                controller.ViewContent.Guid = Id;
                // The count is fixed when the view is created; for lists with 3 and 5 results the
                // title ends in "(8)".
                controller.ViewContent.Title = String.Format("{0} ({1})", ResourceService.GetString("WatchListsAllResults"), _watchLists.Sum(l => l.ResultsCount));
                // Closes this view when the project closes; OnProjectClosed removes the handler
                // again.
                ProjectService.ProjectClosed += OnProjectClosed;
                // add data contents from this node (watchlistsnode)
                controller.Display(GetDataContents(DisplayMethod.Register).FirstOrDefault(), DisplayMethod.Register);
                viewContent = controller.ViewContent;
            }
            workItem.ShowView(viewContent, ViewStyle.Docking, DockingState.DockBottom);
        }

        /// <summary>
        /// Reacts only to this node's own project: it closes the results view if it is open and
        /// then unsubscribes.
        /// </summary>
        private void OnProjectClosed(object sender, ProjectEventArgs e)
        {
            if (e.ProjectState.Guid == _project.Guid)
            {
                var workItem = WorkspaceManager.DefaultWorkItem;
                var viewContent = workItem.ViewContents.FirstOrDefault(v => v.Guid == Id);
                if (viewContent != null)
                {
                    viewContent.Close(false);
                }
                ProjectService.ProjectClosed -= OnProjectClosed;
            }
        }

        /// <summary>
        /// For each watch list whose comma-separated SelectedViewTags contain the event's tag,
        /// ignoring case, adds or removes the results for the tagged node. Entries are not trimmed,
        /// so "a, b" yields " b", which matches only a tag with that leading space.
        /// </summary>
        private void OnTagAction(TagActionEventArgs eventArgs)
        {
            foreach (var wl in _children)
            {
                var tags = wl.WatchListItem.SelectedViewTags.Split(',');
                if (tags.Select(s => s.ToLower()).Contains(eventArgs.Tag.ToLower()))
                {
                    switch (eventArgs.Action)
                    {
                        case TagAction.Tag:
                            // From now on, edits to the tagged node re-run the search in
                            // NodePropertyChanged.
                            eventArgs.Node.PropertyChanged += NodePropertyChanged;
                            var searchResults = WatchListSearchService.SearchNodeByTerms(eventArgs.Node, wl.Terms, _project);
                            // This continue leaves the switch and moves on to the next watch list.
                            if (!searchResults.Any()) continue;
                            foreach (var result in searchResults)
                            {
                                wl.WatchListData.Results.Add(result);
                            }
                            break;
                        case TagAction.Untag:
                            eventArgs.Node.PropertyChanged -= NodePropertyChanged;
                            // Untagging drops every result for that node in this list, whatever
                            // the term.
                            wl.WatchListData.Results.RemoveWhere(r => r.ItemId == eventArgs.Node.Id);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a CollectionChanged handler on every model collection in the store as collections
        /// are added or removed. Other actions, such as Replace or Move, are ignored.
        /// </summary>
        private void ModelStoreCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IModelCollection col in e.NewItems)
                    {
                        col.CollectionChanged += ModelCollectionCollectionChanged;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IModelCollection col in e.OldItems)
                    {
                        col.CollectionChanged -= ModelCollectionCollectionChanged;
                    }
                    break;
                // On Reset the old collections are not listed, so every handler is detached first
                // and then reattached to the current collections. UnregisterModelCollections also
                // removes this store-level handler and the model handlers, so they are attached again.
                case NotifyCollectionChangedAction.Reset:
                    UnregisterModelCollections();
                    RegisterModelCollections();
                    foreach (var col in _project.DataStore.Models)
                    {
                        foreach (Model model in col)
                        {
                            model.PropertyChanged += ModelPropertyChanged;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles models being added to or removed from one collection, for the watch lists whose
        /// tags include the collection's model type name. For example, a ModelType named Person
        /// matches the tag "person" or "PERSON". Only Add and Remove are handled.
        /// </summary>
        private void ModelCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var collection = sender as IModelCollection;
            if (collection == null) return;
            var type = collection.ModelType.Name.ToLower();

            foreach (var wl in _children)
            {
                var tags = wl.WatchListItem.SelectedViewTags.Split(',');
                if (tags.Select(s => s.ToLower()).Contains(type))
                {
                    switch (args.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            // Results from all new items are gathered first and added to Results
                            // afterwards.
                            var newValues = new List<SearchResult>();
                            foreach (Model item in args.NewItems)
                            {
                                var searchResults = WatchListSearchService.SearchModelByTerms(item, wl.Terms, _project); 
                                if (searchResults.Any())
                                {
                                    newValues.AddRange(searchResults);
                                }
                                // Each added model is hooked, so that later property edits refresh
                                // its results.
                                item.PropertyChanged += ModelPropertyChanged;
                            }
                            foreach (var value in newValues)
                            {
                                wl.WatchListData.Results.Add(value);
                            }
                            break;
                        case NotifyCollectionChangedAction.Remove:
                            // Removed models are unhooked and their results are dropped by item
                            // id.
                            foreach (Model item in args.OldItems)
                            {
                                    var id = item.Id;
                                    item.PropertyChanged -= ModelPropertyChanged;
                                    wl.WatchListData.Results.RemoveWhere(r => r.ItemId == id);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches NodePropertyChanged from every node under every tag in TaggedFiles and stops
        /// listening for tag actions; any exception is ignored.
        /// </summary>
        public void UnregisterTaggedCollections()
        {
            try
            {
                // unsubscribe to the current node collections
                foreach (
                    var node in
                        _project.DataStore.TaggedFiles.Cast<Tag>().SelectMany(tags => tags.Cast<Node>()))
                {
                    node.PropertyChanged -= NodePropertyChanged;
                }
                EventAggregator.GetEvent<TagActionEvent>().Unsubscribe(OnTagAction);
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Hooks the store-level event and each collection now in the store.
        /// </summary>
        private void RegisterModelCollections()
        {
            _project.DataStore.Models.CollectionChanged += ModelStoreCollectionChanged;
            foreach (var col in _project.DataStore.Models)
            {
                col.CollectionChanged += ModelCollectionCollectionChanged;
            }
        }

        /// <summary>
        /// Detaches the handlers from each collection and from each model in it, then the
        /// store-level handler; exceptions are logged, not thrown.
        /// </summary>
        public void UnregisterModelCollections()
        {
            try
            {
                // unsubscribe to the current node collections
                foreach (var col in _project.DataStore.Models)
                {
                    col.CollectionChanged -= ModelCollectionCollectionChanged;
                    foreach (Model model in col)
                    {
                        model.PropertyChanged -= ModelPropertyChanged;
                    }
                }
                _project.DataStore.Models.CollectionChanged -= ModelStoreCollectionChanged;
            }
            catch (Exception ex)
            {
                global::Services.Logger.ServiceLog.Error(ex);
            }
        }

        /// <summary>
        /// Any property change on a model re-runs that model's search.
        /// </summary>
        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            var model = sender as Model;
            if (model == null) return;
            RefreshResultsForModel(model);
        }

        /// <summary>
        /// Re-runs the search for one model against each watch list whose tags include the model's
        /// runtime type name in lower case, then brings that list's Results in line.
        /// </summary>
        private void RefreshResultsForModel(Model model)
        {
            var type = model.GetType().Name.ToLower();
            
            foreach (var wl in _children)
            {
                var tags = wl.WatchListItem.SelectedViewTags.Split(',');
                if (tags.Select(s => s.ToLower()).Contains(type))
                {
                    var terms = wl.Terms;
                    var results = WatchListSearchService.SearchModelByTerms(model, terms, _project);
                    // No hits: removes this model's results in this project whose term is still
                    // one of the list's terms.
                    if (!results.Any())
                    {
                        wl.WatchListData.Results.RemoveWhere(r => r.ItemId == model.Id && r.ProjectId == _project.Guid &&
                                                                  terms.Select(t => t.SearchString).Contains(r.SearchTerm.SearchString));
                    }
                    else
                    {
                        foreach (var result in results)
                        {
                            var term = result.SearchTerm;
                            // A result for the same item and term is updated in place rather than
                            // added a second time.
                            var oldResult = wl.WatchListData.Results.FirstOrDefault(r => r.ItemId == model.Id && r.SearchTerm.Equals(term));
                            if (oldResult != null)
                            {
                                oldResult.Matches = result.Matches;
                            }
                            else
                            {
                                wl.WatchListData.Results.Add(result);
                            }
                        }
                        // Example: terms "foo" and "bar", with only "foo" now matching. The "foo"
                        // entry is updated or added, and an older "bar" entry stays because "bar"
                        // is still a term. Only entries whose term has left the list are removed
                        // here.
                        wl.WatchListData.Results.RemoveWhere(r => r.ItemId == model.Id && r.ProjectId == _project.Guid &&
                                                                  !terms.Select(t => t.SearchString).Contains(r.SearchTerm.SearchString));
                    }
                }
            }
        }

        /// <summary>
        /// Re-runs the search for an edited tagged node and replaces all of its results in each
        /// matching watch list.
        /// </summary>
        private void NodePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Changes to MetaData are skipped and do not trigger a search.
            if (args.PropertyName == "MetaData") return;

            var node = sender as Node;

            if (node == null) return;

            // Only the node's first tag is compared with the watch lists' tags.
            var tag = node.Tags.FirstOrDefault();

            if (tag == null) return;

            foreach (var wl in _children)
            {
                var tags = wl.WatchListItem.SelectedViewTags.Split(',');
                if (tags.Select(s => s.ToLower()).Contains(tag.ToLower()))
                {
                    
                    var found = WatchListSearchService.SearchNodeByTerms(node, wl.Terms, _project);
                    // Old results for the node are cleared before the new ones are added, so
                    // results that no longer match disappear.
                    wl.WatchListData.Results.RemoveWhere(r => r.ItemId == node.Id);
                    if (!found.Any()) continue;
                    foreach (var result in found)
                    {
                        wl.WatchListData.Results.Add(result);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only for this node's project: it drops the project's watch lists from the search
        /// service and detaches the close, tag and model handlers.
        /// </summary>
        private void ProjectClosing(object sender, ProjectEventArgs e)
        {
            if (_project != null && _project.Guid == e.ProjectState.Guid)
            {
                WatchListSearchService.RemoveAllProjectWatchLists(_project);
                ProjectService.ProjectClosing -= ProjectClosing;
                UnregisterTaggedCollections();
                UnregisterModelCollections();
            }
        }

        /// <summary>
        /// Wraps the new WatchListData in a child node and records it in _children, so the change
        /// handlers search it from now on.
        /// </summary>
        protected override bool OnAddItem(object newItem)
        {
            var node = new WatchListNode(_project, newItem as WatchListData, this);
            AddNode(node);
            IsExpanded = Collection.Count > 0;
            _children.Add(node);
            return true;
        }

        /// <summary>
        /// Removes the child with the matching WatchListId from both _children and Nodes.
        /// </summary>
        protected override bool OnRemoveItem(object oldItem)
        {
            var data = oldItem as WatchListData;

            _children.RemoveWhere(wn => wn.WatchListId == data.WatchListId);

            Nodes.RemoveWhere(wn => ((WatchListNode) wn).WatchListId == data.WatchListId);

            return true;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // The results are built by WatchListResultsBinder.GetData only when the lazy content
            // is loaded, not when it is created.
            yield return new LazyLoadDataContent<WatchListResultsBinder.WatchListSearchDataContent>("WatchListResultsView", () => WatchListResultsBinder.GetData(_project));
        }

        protected override void OnDispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            // Unsubscribing runs only when disposing is true.
            if (disposing)
            {
                EventAggregator.GetEvent<TagActionEvent>().Unsubscribe(OnTagAction);
                EventAggregator.GetEvent<global::Services.Translation.TranslationChangedEvent>().Unsubscribe(OnTranslationChanged);
                WatchListSearchService.RemoveAllProjectWatchLists(_project);
                ProjectService.ProjectClosing -= ProjectClosing;
                _project.DataStore.Models.CollectionChanged -= ModelStoreCollectionChanged;
                // Cleared after all unsubscribing, because the calls above still read the project.
                _project = null;
            }
            base.OnDispose(disposing);
        }
    }
}
