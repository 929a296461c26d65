/*
 * Holds two static services. ParserTagsService keeps a tag set for each thread and copies the
 * current thread's set onto every node that is used, directly or as the owner of a memory range.
 * Child work threads start with a copy of their parent's set, and a thread's set is dropped when
 * it ends. TagsService mirrors node tag changes into the data store's TaggedFiles and publishes a
 * TagActionEvent for each change. It does this by following file-system, node and tag collection
 * changes for each created project and detaching when that project closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Data.Files;
using Data.Memory;
using Data.Store;
using Data.Tags;
using Infrastructure.Events.Project;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Events;
using Utils;
using Utils.Collections;

namespace Logic.Services.Tags
{
    public static class ParserTagsService
    {
        /// <summary>
        /// Keyed by GetThreadId rather than the managed id directly. Every access locks on this
        /// dictionary, because the events that use it can arrive on different threads.
        /// </summary>
        static readonly Dictionary<int, HashSet<String>> _threadTags;
        static ParserTagsService()
        {
            _threadTags = new Dictionary<int, HashSet<String>>();
            // The static constructor runs on first use of the class, so tags start reaching nodes
            // only after something such as Add has touched it.
            SubscribeToEvents();
        }

        static void SubscribeToEvents()
        {
            MemoryRange.MrUsedEvent += SubscribeNode;
            Node.NodeUsedEvent += SubscribeNode;
            WorkThreadEvents.WorkThreadCreatedEvent += DuplicateThread;
            WorkThreadEvents.WorkThreadEndedEvent += EraseThread;
        }

        private static void EraseThread(Thread parent,Thread thread)
        {
            var id = GetThreadId(thread);
            lock(_threadTags)
                {
                    if(_threadTags.ContainsKey(id)) _threadTags.Remove(GetThreadId(thread));
                }
        }

        private static void DuplicateThread(Thread parent, Thread thread)
        {
            var parentId = GetThreadId(parent);
            var childId = (GetThreadId(thread));
            lock(_threadTags)
                {
                    // A parent with no tag set gives the child no entry. An existing child set is
                    // merged, not replaced: parent {a,b} and child {c} give child {a,b,c}.
                    if(!_threadTags.ContainsKey(parentId)) return;
                    if(!_threadTags.ContainsKey(childId)) _threadTags.Add(childId, new HashSet<string>());
                    foreach(var change in _threadTags[parentId]) _threadTags[childId].Add(change);
                }
        }

        /// <summary>
        /// Start from point in time the tag will take effect
        /// </summary>
        public static void Add(string tag)
        {
            var id = GetThreadId();
            lock(_threadTags)
                {
                    // The set is created lazily; adding a tag already present is a no-op because
                    // it is a HashSet.
                    if(!_threadTags.ContainsKey(id)) _threadTags.Add(id,new HashSet<string>());
                    _threadTags[id].Add(tag);
                }
        }

        /// <summary>
        /// Start from point in time the tag will not take effect
        /// </summary>
        public static void Remove(string tag)
        {
            var id = GetThreadId();
            lock(_threadTags)
                {
                    // Removing a tag from a thread, or from a set that does not hold it, silently
                    // does nothing.
                    if(!_threadTags.ContainsKey(id)) return;
                    if(!_threadTags[id].Contains(tag)) return;
                    _threadTags[id].Remove(tag);
                }
        }

        static void SubscribeNode(Node node)
        {
            var id = GetThreadId();
            lock(_threadTags)
                {
                    if(!_threadTags.ContainsKey(id))return;
                    // Copies every tag of the current thread onto the node while still holding the
                    // lock.
                    foreach(var tag in _threadTags[id])
                        {
                            node.ParserTags.Add(tag);
                        }
                }
        }

        static void SubscribeNode(MemoryRange mr)
        {
            // Memory ranges whose owner is not a Node are ignored.
            var n = mr.Owner as Node;
            if(null == n)return;
            SubscribeNode(n);
        }


        /// <summary>
        /// A thread name that parses as an integer takes the place of ManagedThreadId. For example,
        /// a thread named "7" is keyed as 7, so threads given the same numeric name share one tag
        /// set. A null or non-numeric name falls back to the managed id.
        /// </summary>
        static int GetThreadId(Thread thread = null)
        {
            if(null == thread) thread = Thread.CurrentThread;
            int number;
            if(!int.TryParse(thread.Name, out number)) return thread.ManagedThreadId;
            return number;
        }
    }

    public static class TagsService
    {
        /// <summary>
        /// Assigned in Initialize and used by PublishTagAction for every publish.
        /// </summary>
        static IEventAggregator _eventAggregator;

        public static void Initialize()
        {
            ProjectService.ProjectCreated += OnProjectCreated;
            ProjectService.ProjectClosing += OnProjectClosing;

            // get event aggregator
            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            if (_eventAggregator == null)
            {
                throw new Exception("IEventAggregator is missing");
            }
        }

        private static void PublishTagAction(Node owner, string tag, TagAction action)
        {
            var fs = owner.FileSystem;
            // Nodes without a file system are neither tagged in the store nor published.
            if (fs == null)
            {
                return;
            }
            var cases = (TaggedFiles)fs.DataStore.TaggedFiles;

            // A null or empty tag is stored and published as "Uncategorized".
            var tagName = String.IsNullOrEmpty(tag) ? "Uncategorized" : tag;
            switch (action)
            {
                case TagAction.Add:
                    cases.Tag(owner, tagName);
                    break;
                case TagAction.Remove:
                    cases.UnTag(owner, tagName);
                    break;
            }

            // Publishes after the store has been updated. An action other than Add or Remove is
            // published without touching the store.
            _eventAggregator.GetEvent<TagActionEvent>().Publish(new TagActionEventArgs(owner, tagName, action));
        }

        private static void OnProjectCreated(object sender, ProjectEventArgs e)
        {
            // Carved file systems are tracked the same way as regular ones, those that the store
            // already holds (its "Images") included.
            e.ProjectState.DataStore.FileSystems.CollectionChanged += OnFileSystemsCollectionChanged;
            // Carved file systems are followed with the same handlers as regular ones.
            e.ProjectState.DataStore.CarvedFileSystems.CollectionChanged += OnFileSystemsCollectionChanged;
            // Only the node-collection handler is attached here; nodes that are already present
            // are not walked at creation.
            foreach (var fs in e.ProjectState.DataStore.FileSystems.Concat(e.ProjectState.DataStore.CarvedFileSystems))
                fs.NodeCollectionChanged += OnFileSystemNodeCollectionChanged;
        }

        private static void OnProjectClosing(object sender, ProjectEventArgs e)
        {
            // Mirrors OnProjectCreated so that handlers from a closed project do not stay
            // attached.
            e.ProjectState.DataStore.FileSystems.CollectionChanged -= OnFileSystemsCollectionChanged;
            e.ProjectState.DataStore.CarvedFileSystems.CollectionChanged -= OnFileSystemsCollectionChanged;
            foreach (var fs in e.ProjectState.DataStore.FileSystems.Concat(e.ProjectState.DataStore.CarvedFileSystems))
                fs.NodeCollectionChanged -= OnFileSystemNodeCollectionChanged;
        }

        private static void OnFileSystemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Replace is handled as a removal of the old items followed by an addition of the
            // new ones. The old tags are therefore withdrawn before the new ones are published.
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (FileSystem fs in e.OldItems)
                {
                    HandleFullFileSystem(fs.Children, TagAction.Remove);
                    fs.NodeCollectionChanged -= OnFileSystemNodeCollectionChanged;
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (FileSystem fs in e.NewItems)
                {
                    // Walks the whole tree of the new file system, publishing every tag and
                    // subscribing to each node's tag collection.
                    HandleFullFileSystem(fs.Children, TagAction.Add);
                    fs.NodeCollectionChanged += OnFileSystemNodeCollectionChanged;
                }
            }
        }

        private static void OnFileSystemNodeCollectionChanged(Node owner, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (Node node in e.OldItems)
                {
                    HandleFullFileSystem(node, TagAction.Remove);
                    node.Tags.CollectionChanged -= OnTagsCollectionChanged;
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (Node node in e.NewItems)
                {
                    HandleFullFileSystem(node, TagAction.Add);
                    // HandleFullFileSystem has already subscribed this node. The remove-then-add
                    // pair keeps exactly one subscription, since removing a handler that is not
                    // attached is a no-op.
                    node.Tags.CollectionChanged -= OnTagsCollectionChanged;
                    node.Tags.CollectionChanged += OnTagsCollectionChanged;
                }
            }
        }

        private static void OnTagsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The sender is cast to TagCollection, and each changed item below to string.
            var owner = ((TagCollection)sender).Owner;

            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (string tag in e.OldItems)
                {
                    PublishTagAction(owner, tag, TagAction.Remove);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (string tag in e.NewItems)
                {
                    PublishTagAction(owner, tag, TagAction.Add);
                }
            }
        }

        private static void HandleFullFileSystem(IEnumerable<Node> nodes, TagAction action)
        {
            foreach (var node in nodes)
            {
                HandleFullFileSystem(node, action);
            }
        }

        /// <summary>
        /// Works recursively: it publishes each tag of the node, attaches or detaches its tag
        /// handler, then descends into its children. The depth of the node tree sets the recursion
        /// depth.
        /// </summary>
        private static void HandleFullFileSystem(Node node, TagAction action)
        {
            foreach (var tag in node.Tags)
            {
                PublishTagAction(node, tag, action);
            }

            switch (action)
            {
                case TagAction.Add:
                    // Removing before adding stops a node that is reached twice from receiving two
                    // handlers.
                    node.Tags.CollectionChanged -= OnTagsCollectionChanged;
                    node.Tags.CollectionChanged += OnTagsCollectionChanged;
                    break;
                case TagAction.Remove:
                    node.Tags.CollectionChanged -= OnTagsCollectionChanged;
                    break;
            }
            
            HandleFullFileSystem(node.Children, action);
        }
    }
}
