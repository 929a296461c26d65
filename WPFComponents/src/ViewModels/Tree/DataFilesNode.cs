/*
 * Presents the project's data files as a fixed set of media-type groups and offers a context-menu
 * command that exports the grouped files. The constructor builds one DataFileNode per media-type
 * key of the store's DataFiles, sorts them and adds them as children. Menu items stay unbuilt
 * until ProjectLoadedEvent arrives for this node's project; after that, every change to the
 * children rebuilds them. DumpDataFiles puts the files of each non-empty group under a temporary
 * directory tree and passes that tree to FileSystemDumpService. It then puts each file's original
 * Parent back, whether or not the dump succeeded.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Common.Resources;
using Data.Files;
using Data.Tags;
using Infrastructure;
using Infrastructure.Events.Project;
using Interfaces;
using Logic.Services.Project;
using Services.Logger;
using Services.Trace;
using Utils.Collections;
using WPFComponents.Services.FileSystemDump;

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Data files grouped by fixed media types instead of tags; reuses TagsNode but does not listen
    /// for tag events.
    /// </summary>
    public class DataFilesNode : TagsNode
    {
        /// <summary>
        /// False until OnProjectLoaded sees this node's project, and OnRefreshMenuItems checks it
        /// before building any item.
        /// </summary>
        bool _isProjectLoaded;

        public DataFilesNode(Data.Store.DataStore dataStore, BaseNode parent)
            : base(dataStore.ProjectState.Guid, parent)
        {
            Title = ResourceService.GetString("ClientConfigurationConfigurationWindowDataFiles");
            Image = "pack://application:,,,/WPFComponents;component/Resources/datafiles.png";
            NodeCategory = TreeNodeCategories.DataFiles;
            IsExpanded = true;
            IsMainNode = true;
            // OnProjectLoaded compares the event's project with ProjectId, which the base
            // constructor took from dataStore.ProjectState.Guid.
            EventAggregator.GetEvent<ProjectLoadedEvent>().Subscribe(OnProjectLoaded);
            // The base constructor subscribed to TagActionEvent; this node drops that
            // subscription.
            EventAggregator.GetEvent<TagActionEvent>().Unsubscribe(OnTagAction);

            // Each child wraps the DataFiles collection stored under its key, and that same key
            // becomes its title and MediaType.
            var dataFileNodes = new List<BaseNode>
            {
                new DataFileNode(ProjectId, dataStore.DataFiles["Application"], this, "Application", false,
                    "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/MediaApplication.png"),
                new DataFileNode(ProjectId, dataStore.DataFiles["Audio"], this, "Audio", false,
                    "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/MediaAudio.png"),
                new DataFileNode(ProjectId, dataStore.DataFiles["Configuration"], this, "Configuration", false,
                    "pack://application:,,,/WPFComponents;component/Resources/plist32.png"),
                new DataFileNode(ProjectId, dataStore.DataFiles["Database"], this, "Database", false,
                    "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/MediaDatabase.png"),
                new DataFileNode(ProjectId, dataStore.DataFiles["Image"], this, "Image", false,
                    "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/MediaImage.png"),
                new DataFileNode(ProjectId, dataStore.DataFiles["Text"], this, "Text", false,
                    "pack://application:,,,/WPFComponents;component/Resources/media_text.png"),
                new DataFileNode(ProjectId, dataStore.DataFiles["Video"], this, "Video", false,
                    "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/MediaVideo.png"),
                new DataFileNode(ProjectId, dataStore.DataFiles["Document"], this, "Document", false,
                    "pack://application:,,,/WPFComponents;component/Resources/Images/document_16.png"),
                new DataFileNode(ProjectId, dataStore.DataFiles["Uncategorized"], this, "Uncategorized", false,
                    "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/uncategorized.png")
            };
            // The children are sorted in a local list before any is added, so Nodes receives them
            // already in display order.
            dataFileNodes.Sort(CompareNodes);

            foreach (BaseNode node in dataFileNodes)
            {
                // IsProjectLoaded is still false here, so no child added during construction leads
                // to a menu refresh.
                Nodes.Add(node);
            }
        }

        /// <summary>
        /// Puts "Uncategorized" last and orders the rest by BaseNode.CompareTo, e.g. Audio, Image,
        /// ..., Uncategorized.
        /// </summary>
        private int CompareNodes(BaseNode x, BaseNode y)
        {
            // The casts hold because this comparer is only used on the list of DataFileNode
            // children built in the constructor.
            if(((DataFileNode)x).MediaType == "Uncategorized")
            {
                return 1;
            }
            if(((DataFileNode)y).MediaType == "Uncategorized")
            {
                return -1;
            }
            return x.CompareTo(y);
        }

        protected bool IsProjectLoaded
        {
            get { return _isProjectLoaded; }
            // Only OnProjectLoaded sets this, and the change notification lets bindings see the
            // node become ready.
            private set
            {
                _isProjectLoaded = value;
                OnPropertyChanged("IsProjectLoaded");
            }
        }

        public override bool CanBeOpened
        {
            get { return false; }
        }

        private IEnumerable<Infrastructure.Interfaces.Tree.ITreeNode> DataFileNodes
        {
            get
            {
                // Filtering by type means any other kind of child is ignored by both the menu
                // check and the dump.
                return Nodes.OfType<DataFileNode>();
            }
        }

        protected override void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.Nodes_CollectionChanged(sender, e);
            // Menu items are rebuilt on child changes only once the project has loaded, since
            // OnRefreshMenuItems does nothing before that.
            if (IsProjectLoaded)
            {
                RefreshMenuItems();
            }
        }

        /// <summary>
        /// Unsubscribes after the first load of its own project, so loading happens at most once
        /// per node.
        /// </summary>
        protected virtual void OnProjectLoaded(ProjectEventArgs e)
        {
            // An event for another project leaves the subscription in place, so this node keeps
            // waiting for its own project.
            if (e.ProjectState.Guid == ProjectId)
            {
                EventAggregator.GetEvent<ProjectLoadedEvent>().Unsubscribe(OnProjectLoaded);
                IsProjectLoaded = true;
                if (Dispatcher.Thread != System.Threading.Thread.CurrentThread)
                {
                    // The flag is set before the refresh is queued, so RefreshMenuItems does not
                    // return early when it runs on the dispatcher thread.
                    Dispatcher.BeginInvoke(new Action(RefreshMenuItems));
                }
                else
                {
                    RefreshMenuItems();
                }
            }
        }

        protected override void OnRefreshMenuItems()
        {
            if(!IsProjectLoaded)
            {
                return;
            }
            // The base items are built first, and the dump entry is appended after them.
            base.OnRefreshMenuItems();
            bool hasCountGreaterThaZero = false;
            // The loop stops at the first group that has items, e.g. counts of 0, 0 and 3 show the
            // entry once the third group is reached.
            foreach(BaseNode node in DataFileNodes)
            {
                if(node.Count > 0)
                {
                    hasCountGreaterThaZero = true;
                    break;
                }
            }
            // The dump entry is offered only when at least one data-file group has items.
            if (hasCountGreaterThaZero)
                MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"), DumpDataFiles, new System.Uri("pack://application:,,,/WPFComponents;component/Resources/dumpFS.png")));
        }

        private void DumpDataFiles()
        {
            // The root directory is never attached to the project's file system; it only exists to
            // hold this export.
            var rootNode = new Node(ResourceService.GetString("GlobalDataFiles"), NodeType.Directory);

            // The same file can sit in several groups; Distinct keeps ToDictionary from failing on
            // a duplicate key when saving parents.
            IEnumerable<Node> nodes = DataFileNodes.SelectMany(d => (IEnumerable<Node>)d.Data).Distinct();
            // The original parents are captured before any file is re-parented, so the finally
            // block has the true values to restore.
            var parentsMapping = nodes.ToDictionary(n => n, n => n.Parent);
            try
            {
                foreach (DataFileNode node in DataFileNodes)
                {
                    // A group with no files gets no directory in the export.
                    if (node.Count > 0)
                    {
                        var dumpNode = new Node(node.Title, NodeType.Directory);
                        // Adding files under the dump directories changes their Parent;
                        // parentsMapping restores them in finally.
                        dumpNode.Children.AddRange(node.Data as IEnumerable<Node>);
                        rootNode.Children.Add(dumpNode);
                    }
                }
                // The export runs against this node's project, which ProjectService looks up by
                // ProjectId.
                FileSystemDumpService.Dump(rootNode, false, ProjectService.GetProject(ProjectId));
            }
            catch (System.Exception exception)
            {
                // The failure is traced and logged but not rethrown, so a failed export does not
                // propagate out of the menu command.
                TraceService.Trace(TraceLevel.Error, "An error occured while dumping files.");
                ServiceLog.Error(exception);
            }
            finally
            {
                // This runs after both success and failure, so every file's Parent points to its
                // original node again once the method returns.
                foreach (KeyValuePair<Node, Node> node in parentsMapping)
                {
                    node.Key.Parent = node.Value;
                }
            }
        }
    }
}
