using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Data.Files;
using Data.Tags;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataControllers;
using System;
using Infrastructure;
using System.Collections.Generic;
using System.Windows.Threading;

namespace WPFComponents.ProjectTree
{
    /// <summary>
    /// Base class for all file node.
    /// </summary>
    public abstract class ProjectFileNode : ProjectNode
    {
        #region Fileds

        /// <summary>
        /// Delay before the caption is refreshed, in milliseconds.
        /// </summary>
        protected static int RefreshInterval = 5000;

        /// <summary>
        /// is it need to refresh. Guarded by _refreshSync.
        /// </summary>
        private bool _needsRefresh;

        /// <summary>
        /// Synchronizing access to refresh optimising flags.
        /// </summary>
        private readonly object _refreshSync = new object();

        /// <summary>
        /// Stays empty, so file nodes do not expose their own identity.
        /// </summary>
        private Guid _guid = Guid.Empty;

        private string _mediaType;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the type of the media.
        /// </summary>
        public string MediaType
        {
            get
            {
                return _mediaType;
            }

            // Setting the media type also refreshes its localized name, keeping the two values in
            // step.
            protected set
            {
                _mediaType = value;
                LocalizedMediaType = MediaTags.GetLocalizedName(_mediaType);
            }
        }

        public string LocalizedMediaType
        {
            get;
            private set;
        }

        public override Guid Guid
        {
            get
            {
                return _guid;
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance needs refresh.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance needs refresh; otherwise, <c>false</c>.
        /// </value>
        private bool NeedsRefresh
        {
            get
            {
                lock (_refreshSync)
                {
                    return _needsRefresh;
                }
            }

            // Setting true starts a background wait that later sets false; setting false posts a
            // caption refresh to the UI dispatcher. The flag is therefore cleared only from the
            // delayed task.
            set
            {
                lock (_refreshSync)
                {
                    _needsRefresh = value;
                    if (value)
                    {
                        // This runs inside the lock, but the task sleeps first, so it does not
                        // block on the lock being held here.
                        Task.Factory.StartNew(TaskRefreshCaption);
                    }
                    else
                    {
                        ((DispatcherObject)Application.Current).Dispatcher.BeginInvoke(new Action(RefreshCaption));
                    }
                }
            }
        }
        public ObservableCollection<Node> FileNodes { get; private set; }
        #endregion

        internal override bool CanOpen
        {
            get
            {
                return FileNodes.Count > 0;
            }
        }

        /// <summary>
        /// Whether node is currently removing or refreshing
        /// </summary>
        protected bool IsRefreshing
        {
            get;
            set;
        }

        protected ProjectFileNode(ProjectNodeType nodeType, string name)
            : base(nodeType, name)
        {
            FileNodes = new ObservableCollection<Node>();
            FileNodes.CollectionChanged += FileNodesCollectionChanged;
        }

        private void FileNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ChildNodesChanged();
        }

        /// <summary>
        /// Coalesces bursts of changes: only the first change in a refresh window starts a delayed
        /// refresh, and later ones are dropped until the caption has been redrawn.
        /// </summary>
        public override void ChildNodesChanged()
        {
            if (NeedsRefresh)
            {
                return;
            }
            NeedsRefresh = true;
        }

        protected virtual void RefreshCaption()
        {
        }

        private void TaskRefreshCaption()
        {
            // With the default interval of 5000, the caption updates at most about every five
            // seconds while files keep arriving.
            Thread.Sleep(RefreshInterval);
            NeedsRefresh = false;
        }

        public override IEnumerable<IDataContent> GetDataContents( DisplayMethod displayMethod )
        {
            // The contents are drawn from this node's own file list, filtered by media type, with
            // an empty guid.
            return DataFilesController.GetDataContents(Guid.Empty, FileNodes, displayMethod, MediaType, false );
        }
    }
}
