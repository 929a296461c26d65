/*
 * Keeps one project's watch-list results current as model collections, model properties, tagged
 * nodes and the set of active watch lists change. The constructor subscribes to tag actions, store
 * and collection changes, project closing and the active watch lists, and builds one child node
 * per watch list. Each change handler compares the changed item's type name or first tag, ignoring
 * case, with each child's comma-separated view tags. It then reruns the search service with that
 * child's terms and replaces the results whose item Id matches. Closing the project detaches these
 * handlers and closes the results view opened by double-click.
 */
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
using Infrastructure.Interfaces.Tree;
using Presentation.Core;
using Presentation.DataDisplay.WatchListResults;
using Presentation.Workspace;
using Utils;
using Utils.Collections;
using WPFComponents.WPFGrid;

using Presentation.DataBinding.WatchListResults;
using Logic.Services.Project;
using Logic.Services.WatchLists;
using Common.Resources;
using Logic.DataContent;
using System.Windows.Input;

namespace Presentation.ViewModels.Tree
{
    public class WatchListsNode : BaseNode
    {
        private readonly Data.ProjectState _project;
        private readonly ObservableList<WatchListData> _watchLists;
        /// <summary>
        /// Children that the change handlers walk to find affected watch lists;
        /// WatchListsOnCollectionChanged updates this and the displayed Nodes together.
        /// </summary>
        private ObservableCollection<WatchListNode> _children = new ObservableCollection<WatchListNode>();
        public WatchListsNode(ProjectState project, BaseNode parent)
            : base(project.Guid, project, parent, ResourceService.GetString("WatchListEditorWatchLists"), "pack://application:,,,/Presentation;component/Resources/Images/Tree/Watchlists.png")
        {
            // The count is shown in the title instead, which WatchListsOnCollectionChanged
            // rewrites.
            IsCountVisible = false;
            _project = project;
            NodeCategory = TreeNodeCategories.WatchListsNode;
            EventAggregator.GetEvent<TagActionEvent>().Subscribe(OnTagAction);
            // Store-level changes and the model collections already in the store are subscribed
            // here. Later collections are attached when they are added or the store is reset.
            _project.DataStore.Models.CollectionChanged += ModelStoreCollectionChanged;
            foreach (var collection in _project.DataStore.Models)
            {
                collection.CollectionChanged += ModelCollectionCollectionChanged;
            }
            ProjectService.ProjectClosing += ProjectClosing;

            // Holds the project's own ActiveWatchLists instance, so adding or removing watch lists
            // there reaches WatchListsOnCollectionChanged.
            _watchLists = project.ActiveWatchLists;

            _watchLists.CollectionChanged += WatchListsOnCollectionChanged;
            // Registers the project's watch lists with the search service; ProjectClosing undoes
            // this with RemoveAllProjectWatchLists.
            WatchListSearchService.AddActiveWatchLists(_project);

            // Built only from the watch lists present now; lists added later arrive through
            // WatchListsOnCollectionChanged.
            _children = new ObservableCollection<WatchListNode>(_watchLists.Select(watchList=> new WatchListNode(_project, watchList, this)));
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Looks for an open view whose Guid equals this node's Id and reuses it, so repeated
            // double-clicks show one results view instead of opening several.
            e.Handled = true;
            var workItem = WorkspaceManager.DefaultWorkItem;
            var existingContent = workItem.ViewContents.FirstOrDefault(v => v.Guid == Id);
            if (existingContent == null)
            {
                var controller = ViewControllerFactory.Create<WatchListResultsViewContent, WatchListResultsController>(workItem);
                controller.ViewContent.Guid = Id;
                // The total is computed once, when the view is created; for example, lists with 3
                // and 4 results give the label followed by "(7)".
                controller.ViewContent.Title = $"{ResourceService.GetString("WatchListsAllResults")} ({_watchLists.Sum(l=> l.ResultsCount)})";
                // Each new view adds this handler, and the handler removes itself once it has
                // closed the view for this project.
                ProjectService.ProjectClosed += OnProjectClosed;
                // Shows the first content from GetDataContents, which yields only the watch-list
                // results content.
                controller.Display(GetDataContents(Infrastructure.DisplayMethod.RegularDisplay).FirstOrDefault(), Infrastructure.DisplayMethod.RegularDisplay);
                existingContent = controller.ViewContent;
            }
            workItem.ShowView(existingContent, ViewStyle.Docking, Docking.DockingState.DockBottom);
        }

        private void OnProjectClosed(object sender, ProjectEventArgs e)
        {
            // Project-closed events for other projects are ignored, and the handler stays attached
            // for them.
            if (e.ProjectState.Guid == _project.Guid)
            {
                var workItem = WorkspaceManager.DefaultWorkItem;
                var template = workItem.ViewContents.FirstOrDefault(v => v.Guid == Id);
                if (template != null)
                    template.Close(false);

                ProjectService.ProjectClosed -= OnProjectClosed;
            }
        }

        private void OnTagAction(TagActionEventArgs eventArgs)
        {
            // For each child whose view tags contain the event's tag: an added node is watched for
            // property changes and searched, and a removed node stops being watched and loses its
            // results.
            foreach (var watchListNode in _children)
            {
                var viewTags = watchListNode.WatchListItem.SelectedViewTags.Split(',');
                if (viewTags.Select(s => s.ToLower()).Contains(eventArgs.Tag.ToLower()))
                {
                    var action = eventArgs.Action;
                    switch (action)
                    {
                        case TagAction.Add:
                            eventArgs.Node.PropertyChanged += NodePropertyChanged;
                            var resultItems = WatchListSearchService.SearchNodeByTerms(eventArgs.Node, watchListNode.Terms, _project);
                            // Inside the switch, `continue` moves on to the next watch list; a
                            // node with no matches adds nothing.
                            if (resultItems.Count() == 0)
                                continue;

                            foreach (var resultItem in resultItems)
                            {
                                watchListNode.WatchListData.Results.Add(resultItem);
                            }
                            break;
                        case TagAction.Remove:
                            eventArgs.Node.PropertyChanged -= NodePropertyChanged;
                            // Indices are removed in descending order so that each RemoveAt leaves
                            // the lower indices still to be removed valid. For example, with
                            // matches at 1 and 4, removing 4 and then 1 is correct; removing 1
                            // first would shift the second match to index 3.
                            var toRemove = new List<int>();
                            toRemove.AddRange(
                                watchListNode.WatchListData.Results.
                                Select((item, index) => new { Item = item, Index = index }).
                                Where(i => i.Item.Item.Id == eventArgs.Node.Id).
                                OrderByDescending(i => i.Index).
                                Select(i => i.Index));
                            foreach (var id in toRemove)
                            {
                                watchListNode.WatchListData.Results.RemoveAt(id);
                            }
                            break;
                    }
                }
            }
        }

        private void ModelStoreCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Attaches or detaches the per-collection handler as collections join or leave the
            // store; Move and Replace actions are ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var collection in e.NewItems.Cast<IModelCollection>())
                    {
                        collection.CollectionChanged += ModelCollectionCollectionChanged;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var collection in e.OldItems.Cast<IModelCollection>())
                    {
                        collection.CollectionChanged -= ModelCollectionCollectionChanged;
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // UnregisterModelCollections also detaches this handler from DataStore.Models,
                    // so it is attached again to keep receiving store-level events.
                    UnregisterModelCollections();
                    _project.DataStore.Models.CollectionChanged += ModelStoreCollectionChanged;
                    foreach (var collection in _project.DataStore.Models)
                    {
                        collection.CollectionChanged += ModelCollectionCollectionChanged;
                    }
                    break;
            }
        }

        private void ModelCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var collection = sender as IModelCollection;
            if (collection == null)
            {
                return;
            }

            // The collection's model type name, lowered, is compared with each view tag; a type
            // named Person matches the tag string "Person,Car".
            var typeName = collection.ModelType.Name.ToLower();
            foreach (var watchListNode in _children)
            {
                var viewTags = watchListNode.WatchListItem.SelectedViewTags.Split(',');
                if (viewTags.Select(s=> s.ToLower()).Contains(typeName))
                {
                    var action = args.Action;
                    switch (action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            // Results for all added models are gathered first and then appended to
                            // this watch list in one pass.
                            var resultItems = new List<SearchResult>();

                            foreach (Model model in args.NewItems)
                            {
                                resultItems.AddRange(WatchListSearchService.SearchModelByTerms(model, watchListNode.Terms, _project));
                                // Each added model is watched from now on, so later edits rerun
                                // the search in ModelPropertyChanged.
                                model.PropertyChanged += ModelPropertyChanged;
                            }

                            foreach (var resultItem in resultItems)
                            {
                                watchListNode.WatchListData.Results.Add(resultItem);
                            }
                            break;
                        case NotifyCollectionChangedAction.Remove:
                            foreach (Model model in args.OldItems)
                            {
                                var modelId = model.Id;

                                // Stops watching the removed model and drops every result whose
                                // item Id equals its Id, removing from the highest index down.
                                model.PropertyChanged -= ModelPropertyChanged;
                                var toRemove = new List<int>();
                                toRemove.AddRange(
                                    watchListNode.WatchListData.Results.
                                    Select((item, index) => new { Item = item, Index = index }).
                                    Where(i => i.Item.Item.Id == modelId).
                                    OrderByDescending(i => i.Index).
                                    Select(i => i.Index));
                                foreach (var id in toRemove)
                                {
                                    watchListNode.WatchListData.Results.RemoveAt(id);
                                }
                            }
                            break;
                    }
                }
            }
        }
        public void UnregisterTaggedCollections()
        {
            // Detaches the node handler from every node in each tag of the store's tagged files,
            // then stops receiving tag actions. Any exception is caught and ignored, so
            // ProjectClosing still goes on to UnregisterModelCollections.
            try
            {
                foreach (Tag tag in _project.DataStore.TaggedFiles.Cast<Tag>())
                {
                    foreach (Node node in tag)
                    {
                        node.PropertyChanged -= NodePropertyChanged;
                    }
                }
                EventAggregator.GetEvent<TagActionEvent>().Unsubscribe(OnTagAction);
            }
            catch (Exception)
            {
            }
        }

        public void UnregisterModelCollections()
        {
            // Detaches the collection handler and each model's property handler, then the
            // store-level handler. Exceptions are caught and ignored, as in
            // UnregisterTaggedCollections.
            try
            {
                foreach (var collection in _project.DataStore.Models)
                {
                    collection.CollectionChanged -= ModelCollectionCollectionChanged;
                    foreach (Model model in collection)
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

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            var model = sender as Model;

            if (model == null)
            {
                return;
            }

            // Matches on the model's runtime type name, so for a derived model it is the derived
            // name that must appear in the view tags.
            var typeName = model.GetType().Name.ToLower();
            foreach (var watchListNode in _children)
            {
                var viewTags = watchListNode.WatchListItem.SelectedViewTags.Split(',');
                if (viewTags.Select(s => s.ToLower()).Contains(typeName))
                {
                    // The search runs with the current property values. The model's old results
                    // are then removed and the new ones added, so the results show only what
                    // matches now.
                    var resultItems = WatchListSearchService.SearchModelByTerms(model, watchListNode.Terms, _project);

                    var toRemove = new List<int>();
                    toRemove.AddRange(
                        watchListNode.WatchListData.Results.
                        Select((item, index) => new { Item = item, Index = index }).
                        Where(i => i.Item.Item.Id == model.Id).
                        OrderByDescending(i => i.Index).
                        Select(i => i.Index));
                    foreach (var index in toRemove)
                    {
                        watchListNode.WatchListData.Results.RemoveAt(index);
                    }

                    if (resultItems.Count() > 0)
                    {
                        foreach (var resultItem in resultItems)
                        {
                            watchListNode.WatchListData.Results.Add(resultItem);
                        }
                    }
                }
            }
        }

        private void NodePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Changes to MetaData do not start a new search.
            if (args.PropertyName == "MetaData")
            {
                return;
            }
            var node = sender as Node;
            if (node == null)
            {
                return;
            }

            // Only the node's first tag is compared with the view tags; a node with no tags is
            // ignored.
            var tag = node.Tags.FirstOrDefault();
            if (tag == null)
            {
                return;
            }
            
            foreach (var watchListNode in _children)
            {
                var viewTags = watchListNode.WatchListItem.SelectedViewTags.Split(',');
                if (viewTags.Select(s => s.ToLower()).Contains(tag.ToLower()))
                {
                    var resultItems = WatchListSearchService.SearchNodeByTerms(node, watchListNode.Terms, _project);

                    var toRemove = new List<int>();
                    toRemove.AddRange(
                        watchListNode.WatchListData.Results.
                        Select((item, index) => new { Item = item, Index = index }).
                        Where(i=> i.Item.Item.Id == node.Id).
                        OrderByDescending(i => i.Index).
                        Select(i => i.Index));
                    foreach (var index in toRemove)
                    {
                        watchListNode.WatchListData.Results.RemoveAt(index);
                    }

                    if (resultItems.Count() > 0)
                    {
                        foreach (var resultItem in resultItems)
                        {
                            watchListNode.WatchListData.Results.Add(resultItem);
                        }
                    }
                }
            }
        }

        private void ProjectClosing(object sender, ProjectEventArgs e)
        {
            // Runs only for this node's project. It removes the project's watch lists from the
            // search service, detaches this handler and then the tag and model handlers.
            if (_project != null && _project.Guid == e.ProjectState.Guid)
            {
                WatchListSearchService.RemoveAllProjectWatchLists(_project);
                ProjectService.ProjectClosing -= ProjectClosing;
                UnregisterTaggedCollections();
                UnregisterModelCollections();
            }
        }

        private void WatchListsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // New watch lists become child nodes in both Nodes and _children, and the node
                    // expands so that they are visible.
                    var watchListNodes = e.NewItems.Cast<WatchListData>().Select(watchList => new WatchListNode(_project, watchList, this));

                    Nodes.AddRange(watchListNodes.ToArray());

                    IsExpanded = true;

                    foreach (var watchListNode in watchListNodes)
                    {
                        _children.Add(watchListNode);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removal matches on WatchListId and takes only the first matching entry in
                    // Nodes, then removes the matching child. When OldItems is null, nothing is
                    // removed.
                    if (e.OldItems != null)
                    {
                        foreach (var watchListData in e.OldItems.Cast<WatchListData>())
                        {
                            for (var index = 0; index < Nodes.Count; index++)
                            {
                                // The cast requires every entry in Nodes to be a WatchListNode.
                                if (((WatchListNode)Nodes[index]).WatchListId == watchListData.WatchListId)
                                {
                                    Nodes.RemoveAt(index);
                                    break;
                                }
                            }

                            var child = _children.FirstOrDefault(c => c.WatchListId == watchListData.WatchListId);
                            if (child != null)
                            {
                                _children.Remove(child);
                            }
                        }
                    }
                    break;
            }

            if (_project != null)
            {
                // Runs after every action, including unhandled ones; with three children the title
                // is the label followed by "(3)".
                Title = string.Format("{0} ({1})", ResourceService.GetString("WatchListEditorWatchLists"), _children.Count);
            }
        }

        /// <inheritdoc />
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // The only content, built from the whole project by the binder when the factory is
            // invoked.
            yield return new LazyLoadDataContent<WatchListResultsBinder.WatchListSearchDataContent>(@"WatchListResultsView", () => WatchListResultsBinder.GetData(_project));
        }
    }
}
