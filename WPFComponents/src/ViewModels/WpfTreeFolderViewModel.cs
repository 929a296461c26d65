/*
 * Keeps a folder tree's check boxes and the report service's exclusion manager in step, in both
 * directions. Checking or unchecking a folder marks its ItemIds as included or excluded. An
 * exclusion change from the manager selects the matching tree items and refreshes the root, with
 * _ignoreEco set so that the selection made here does not loop back into the manager. The
 * constructor hooks the root node, Initialize hooks the manager once and refreshes, and Dispose
 * detaches both.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Zalvetor.Common.Services.Infrastructure;
using Logic.Services.Reports;
using Microsoft.Practices.Prism.Commands;
using WPFComponents.WPFTreeView;

namespace WPFComponents.ViewModels
{
    public class WpfTreeFolderViewModel : BaseViewModel, IDisposable
    {
        private readonly ExclusionManager _exclusionManager;
        private readonly ITreeviewData _treeViewData;
        private ObservableCollection<ITreeviewNode> _items;
        /// <summary>
        /// True only while ExclusionManager_ExculsionChanged updates the tree; folder check events
        /// raised meanwhile are ignored.
        /// </summary>
        private bool _ignoreEco;

        private ICommand _openNodeCommand;
        /// <summary>
        /// Makes Initialize take effect only on its first call.
        /// </summary>
        private bool _isInitialized;

        public WpfTreeFolderViewModel(ITreeviewData treeViewData)
        {
            if (treeViewData == null) { throw new ArgumentNullException("treeViewData"); }
            _treeViewData = treeViewData;
            // The tree shows a single top-level item, the data's root.
            Items = new ObservableCollection<ITreeviewNode> {
                                                        _treeViewData.Root
                                                    };
            _exclusionManager = ServiceManager.Get<ReportService>().ExclusionManager;
            _treeViewData.Root.FolderCheckedChanged += RootNode_FolderCheckedChanged;
            _openNodeCommand = new DelegateCommand<object>(OpenNodeCommandExecute);
        }

        public ICommand OpenNodeCommand
        {
            get
            {
                return _openNodeCommand;
            }
            set
            {
                if (_openNodeCommand != value)
                {
                    _openNodeCommand = value;
                    OnPropertyChanged("OpenNodeCommand"); 
                }
            }
        }

        public ObservableCollection<ITreeviewNode> Items
        {
            get { return _items; }
            set
            {
                if (_items != value)
                {
                    _items = value;
                    OnPropertyChanged("Items");
                }
            }
        }

        /// <summary>
        /// Subscribes to exclusion changes and refreshes the root; later calls return at once.
        /// </summary>
        public void Initialize()
        {
            if (_isInitialized) { return; }
            _isInitialized = true;
            _exclusionManager.ExculsionChanged += ExclusionManager_ExculsionChanged;
            _treeViewData.Root.Refresh();
        }

        /// <summary>
        /// Passes the command parameter unchanged to the tree data, which decides how to open it.
        /// </summary>
        private void OpenNodeCommandExecute(object param)
        {
            _treeViewData.OpenTreeviewItem(param);
        }

        /// <summary>
        /// Handles the FolderCheckedChanged event of the root node.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="WPFComponents.WPFTreeView.TreeViewNodeEventArgs"/> instance containing the event data.</param>
        void RootNode_FolderCheckedChanged(object sender, TreeViewNodeEventArgs e)
        {
            // Skips check changes that this class causes while applying exclusion changes.
            if (_ignoreEco)
            {
                return;
            }
            var node = sender as ITreeviewNode;
            if (node != null)
            {
                // A folder that is no longer selected has its items excluded: IsSelected false
                // gives excluded true.
                _exclusionManager.SetExcluded(node.ItemIds, !e.IsSelected);
            }
        }

        /// <summary>
        /// Handles the ExculsionChanged event of the ExclusionManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Logic.Services.Reports.ItemExclusionChangedEventArgs"/> instance containing the event data.</param>
        void ExclusionManager_ExculsionChanged(object sender, ItemExclusionChangedEventArgs e)
        {
            _ignoreEco = true;
            // Ids with no matching tree item are dropped.
            ICollection<object> items = new List<object>();
            foreach (var guid in e.Items)
            {
                var item = _treeViewData.GetItem(guid);
                if (item != null)
                {
                    items.Add(item);
                }
            }
            // The test uses the event's id count, so if none of the ids resolve, SelectItems still
            // runs with an empty list.
            if (e.Items.Count > 0)
            {
                _treeViewData.Root.SelectItems(items, !e.IsExcluded);
            }
            // The root is refreshed even when the event listed no items.
            _treeViewData.Root.Refresh();
            _ignoreEco = false;
        }

        public void Dispose()
        {
            if (_exclusionManager != null)
            {
                _exclusionManager.ExculsionChanged -= ExclusionManager_ExculsionChanged;
            }
            if (_treeViewData != null)
            {
                _treeViewData.Root.FolderCheckedChanged -= RootNode_FolderCheckedChanged;
            }
        }
    }
}
