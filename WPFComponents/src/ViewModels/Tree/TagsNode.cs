/*
 * Tags branch of the tree, built from TagActionEvent notifications. It keeps one
 * ObservableCollection of file nodes per tag name in Categories and shows each non-empty
 * collection through a TagNode. Events raised off the UI thread are marshalled onto the node's
 * Dispatcher before being handled. Only file nodes whose file system's data store belongs to this
 * project change the tree. Subscriptions are dropped when the project closes or on dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Resources;
using Data.Files;
using Data.Tags;
using Infrastructure;
using Infrastructure.Events.Project;
using Logic.Services.Project;

namespace WPFComponents.ViewModels.Tree
{
    public class TagsNode : BaseNode
    {
        readonly TagTreeNodeComparer _tagTreeNodeComparer = new TagTreeNodeComparer();

        public TagsNode(Guid projectId, BaseNode parent)
            : base(projectId, null, parent, ResourceService.GetString("GlobalTags"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Tags.png")
        {
            IsCountVisible = false;
            Categories = new Dictionary<string, ObservableCollection<Node>>();
            NodeCategory = TreeNodeCategories.Tags;
            EventAggregator.GetEvent<TagActionEvent>().Subscribe(OnTagAction);
            ProjectService.ProjectClosing += OnProjectClosing;
        }

        public override bool CanBeOpened
        {
            get { return false; }
        }

        protected Dictionary<string, ObservableCollection<Node>> Categories { get; private set; }

        protected virtual void OnProjectClosing(object sender, ProjectEventArgs e)
        {
            EventAggregator.GetEvent<TagActionEvent>().Unsubscribe(OnTagAction);
            ProjectService.ProjectClosing -= OnProjectClosing;
        }

        protected virtual void OnTagAction(TagActionEventArgs args)
        {
            // On the dispatcher thread the action is applied at once; from any other thread it is
            // queued with BeginInvoke, so it runs later and asynchronously.
            if (Dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                SyncTagAction(args);
            }
            else
            {
                Dispatcher.BeginInvoke(new Action<TagActionEventArgs>(SyncTagAction), args);
            }
        }

        protected virtual void SyncTagAction(TagActionEventArgs args)
        {
            ObservableCollection<Node> treeCollection;
            if (!Categories.TryGetValue(args.Tag, out treeCollection))
            {
                treeCollection = new ObservableCollection<Node>();
                Categories.Add(args.Tag, treeCollection);
            }

            Data.Files.FileSystem fileSystem = args.Node.FileSystem;
            if (fileSystem != null)
            {
                Data.Store.DataStore dataStore = fileSystem.DataStore;
                if (dataStore != null)
                {
                    // Actions for nodes with no file system, no data store or another project's
                    // GUID leave the tree unchanged.
                    if (ProjectId == dataStore.ProjectState.Guid)
                    {
                        HandleTagAction(args.Node, treeCollection, args.Tag, args.Action);
                    }
                }
            }
        }

        protected virtual void HandleTagAction(Node node, ObservableCollection<Node> collection, string tag, TagAction action)
        {
            switch (action)
            {
                case TagAction.Add:
                    collection.Add(node);
                    // A count of one means this is the tag's first file, so its TagNode is created
                    // now. The carved flag of that first file is used for the whole tag.
                    if (collection.Count == 1)
                    {
                        BaseNode tagNode = new TagNode(ProjectId, collection, this, tag, node.IsCarved,
                            "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Tag.png");
                        Nodes.BeginBulkOperation();
                        Nodes.Add(tagNode);
                        // Sorting inside the bulk operation keeps tag nodes ordered by the
                        // comparer as each new tag appears.
                        Nodes.Sort(_tagTreeNodeComparer);
                        Nodes.EndBulkOperation();
                    }
                    break;
                case TagAction.Remove:
                    collection.Remove(node);
                    // When the last file leaves a tag, its Categories entry and the TagNode whose
                    // Data is that collection are removed.
                    if (collection.Count == 0)
                    {
                        Categories.Remove(tag);
                        for (int pos = 0; pos < Nodes.Count; pos++)
                        {
                            if (Nodes[pos].Data == collection)
                            {
                                Nodes.RemoveAt(pos);
                            }
                        }
                    }
                    break;
            }
        }

        protected override void OnDispose(bool disposing)
        {
            if (IsDisposed) return;
            // Unsubscribing happens on the disposing path, even if the project closing event
            // already ran.
            if (disposing)
            {
                // Unsubscribing here as well covers disposal when the project-closing event has
                // not fired.
                EventAggregator.GetEvent<TagActionEvent>().Unsubscribe(OnTagAction);
                ProjectService.ProjectClosing -= OnProjectClosing;
            }
            base.OnDispose(disposing);
        }
    }
}
