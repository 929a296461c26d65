/*
 * Builds the tree folder that groups a project's data files into seven fixed media categories,
 * each a DataFileNode over one DataFiles list, sorted before they are added. The node stays
 * expanded and offers a file system dump entry in its context menu. That entry appears only after
 * a ProjectLoadedEvent for this project has been seen and while at least one category holds items.
 * After loading, any change to the child collection rebuilds the menu. Choosing the entry builds a
 * directory tree of the non-empty categories and passes it to FileSystemDumpService.
 */
using System.Collections.Specialized;
using System.Threading;
using Infrastructure;
using Infrastructure.Events.Project;
using Data.Store;
using Utils.Collections;
using Common.Resources;
using System.Collections.Generic;
using Data.Files;
using WPFComponents.ViewModels;
using Logic.Services.Project;
using Presentation.Services.FileSystemDump;
using Data.Tags;

namespace Presentation.ViewModels.Tree
{
    public class DataFilesNode : TagsNode
    {
        #region Fields

        private bool _isProjectLoaded;

        #endregion

        #region Ctor

        /// <summary>
        /// The project id comes from the data store's project state, so events for other projects
        /// are ignored by OnProjectLoaded.
        /// </summary>
        public DataFilesNode(DataStore dataStore, BaseNode parent)
            : base(dataStore.ProjectState.Guid, parent)
        {
            Title = ResourceService.GetString("GlobalDataFiles");
            Image = "pack://application:,,,/Presentation;component/Resources/Images/Tree/MediaFiles.png";
            NodeCategory = TreeNodeCategories.Games;

            IsExpanded = true;

            EventAggregator.GetEvent<ProjectLoadedEvent>().Subscribe(OnProjectLoaded);
            EventAggregator.GetEvent<TagActionEvent>().Unsubscribe(OnTagAction);

            List<BaseNode> children = new List<BaseNode>
                {
                    new DataFileNode(ProjectId, dataStore.DataFiles["Application"], this, "Application", "pack://application:,,,/Presentation;component/Resources/Images/Tree/MediaApplication.png"),
                    new DataFileNode(ProjectId, dataStore.DataFiles["Audio"], this, "Audio", "pack://application:,,,/Presentation;component/Resources/Images/Tree/MediaAudio.png"),
                    new DataFileNode(ProjectId, dataStore.DataFiles["Configuration"], this, "Configuration", "pack://application:,,,/Presentation;component/Resources/Images/Tree/MediaConfiguration.png"),
                    new DataFileNode(ProjectId, dataStore.DataFiles["Database"], this, "Database", "pack://application:,,,/Presentation;component/Resources/Images/Tree/MediaDatabase.png"),
                    new DataFileNode(ProjectId, dataStore.DataFiles["Image"], this, "Image", "pack://application:,,,/Presentation;component/Resources/Images/Tree/MediaImage.png"),
                    new DataFileNode(ProjectId, dataStore.DataFiles["Text"], this, "Text", "pack://application:,,,/Presentation;component/Resources/Images/Tree/MediaText.png"),
                    new DataFileNode(ProjectId, dataStore.DataFiles["Video"], this, "Video", "pack://application:,,,/Presentation;component/Resources/Images/Tree/MediaVideo.png"),
                };

            // Sorted with the default comparer for BaseNode, so the on-screen order follows that
            // comparison rather than the order of the list above.
            children.Sort();

            foreach (BaseNode child in children)
            {
                Nodes.Add(child);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Raises property change so bindings see the switch; it only ever goes from false to true,
        /// in OnProjectLoaded.
        /// </summary>
        protected bool IsProjectLoaded
        {
            get { return _isProjectLoaded; }
            private set 
            {
                _isProjectLoaded = value;
                OnPropertyChanged("IsProjectLoaded");
            }
        }

        #endregion

        #region BaseNode Overrides

        public override bool CanBeOpened
        {
            get { return false; }
        }

        /// <summary>
        /// Before the project is loaded, child changes only run the base handling; the menu is
        /// built once the load event arrives.
        /// </summary>
        protected override void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.Nodes_CollectionChanged(sender, e);

            if (IsProjectLoaded)
            {
                RefreshMenuItems();
            }
        }

        #endregion

        #region Event Handlers

        protected virtual void OnProjectLoaded(ProjectEventArgs e)
        {
            // The event is shared across projects, so only the load of this node's own project
            // counts.
            if (e.ProjectState.Guid == ProjectId)
            {
                // Unsubscribing makes this a one-shot handler; later loads of the same project do
                // not reach it.
                EventAggregator.GetEvent<ProjectLoadedEvent>().Unsubscribe(OnProjectLoaded);
                IsProjectLoaded = true;

                // The event can be raised off the UI thread, so the menu rebuild is queued onto
                // the node's dispatcher in that case.
                if (Dispatcher.Thread != Thread.CurrentThread)
                {
                    Dispatcher.BeginInvoke(new System.Action(RefreshMenuItems));
                }
                else
                {
                    RefreshMenuItems();
                }
            }
        }
        #endregion

        #region Context Menu

        protected override void RefreshMenuItems()
        {
            if (!IsProjectLoaded)
                return;

            base.RefreshMenuItems();
            var fileSystemDumpMenu = new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"),
                    new System.Action(DumpDataFiles), new System.Uri("pack://application:,,,/Presentation;component/Resources/dumpFS.png"));
            // Stops at the first category with a positive count; if every category is empty, the
            // dump entry is left out.
            bool hasContent = false;
            foreach (BaseNode folder in Nodes)
            {
                if (folder.Count > 0)
                {
                    hasContent = true;
                    break;
                }
            }
            if (hasContent)
                MenuItems.Add(fileSystemDumpMenu);
        }

        private void DumpDataFiles()
        {
            Node root = new Node(ResourceService.GetString("GlobalDataFiles"), NodeType.Directory);
            // Each child is cast to DataFileNode, which holds for the seven children the
            // constructor adds. Empty categories are skipped, so the dump never contains an empty
            // directory.
            foreach (DataFileNode child in Nodes)
            {
                if (child.Count > 0)
                {
                    Node node = new Node(child.Title, NodeType.Directory);
                    (node.Children as ObservableList<Node>).AddRange(child.Data as IEnumerable<Node>);
                    root.Children.Add(node);
                }

            }
            FileSystemDumpService.Dump(root, false, ProjectService.GetProject(this.ProjectId));
        }
        #endregion
    }
}
