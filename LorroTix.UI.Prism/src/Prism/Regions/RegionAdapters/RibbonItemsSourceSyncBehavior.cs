/*
 * Region behavior that mirrors a Prism region's views into a WPF Ribbon's Items and keeps the
 * region's active views in step with the ribbon's selected tab. OnAttach merges both collections
 * once and then subscribes three handlers. View adds and removes are copied into Items,
 * active-view adds move the ribbon's selection, and ribbon selection changes activate or
 * deactivate views. Two flags stop these handlers from feeding each other. When the selected
 * contextual tab disappears, the behavior remembers its ContextualTabName and reselects a visible
 * tab with the same name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Regions.Behaviors;
using System.Windows.Controls.Ribbon;

namespace LorroTix.UI.Prism.Regions.RegionAdapters
{
    /// <summary>
    /// A <see cref="RegionBehavior"/> that keeps the Region.Views and the HostControl.Items
    /// collection for a <see cref="Region"/> and keeps its <see cref="Region.ActiveViews"/> collection
    /// in synch with the <see cref="Ribbon.SelectedIndex"/> property of the control. 
    /// </summary>
    public class RibbonItemsSourceSyncBehavior : RegionBehavior, IHostAwareRegionBehavior
    {
        /// <summary>
        /// Specifies the key with which the behavior is registered in the <see cref="IRegion.Behaviors"/> collection.
        /// </summary>
        public static readonly string BehaviorKey = "RibbonItemsSourceSyncBehavior";

        /// <summary>
        /// Null when HostControl is given anything other than a Ribbon.
        /// </summary>
        private Ribbon _hostControl;
        /// <summary>
        /// Set while the selection handler changes ActiveViews, so ActiveViews_CollectionChanged
        /// does not push the selection back onto the ribbon.
        /// </summary>
        private bool _updatingActiveViewsInHostControlSelectionChanged;
        /// <summary>
        /// Set around the behavior's own SelectedIndex change, so the resulting SelectionChanged
        /// returns at once.
        /// </summary>
        private bool _isChangingIndex;

        /// <summary>
        /// Gets or sets the control that this region will adapt to an <see cref="IRegion"/>.
        /// </summary>
        public DependencyObject HostControl
        {
            get { return _hostControl; }
            set { _hostControl = value as Ribbon; }
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_updatingActiveViewsInHostControlSelectionChanged)
            {
                // Only the first new item is selected: activating view B while A is selected
                // deactivates A if A is still active, then selects B.
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    if (_hostControl.SelectedItem != null &&
                        (_hostControl.SelectedItem != e.NewItems[0] && Region.ActiveViews.Contains(_hostControl.SelectedItem)))
                    {
                        Region.Deactivate(_hostControl.SelectedItem);
                    }

                    _hostControl.SelectedItem = e.NewItems[0];
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    // Removing the selected view from ActiveViews clears the ribbon selection;
                    // removing any other view leaves the selection alone.
                    if (e.OldItems.Contains(_hostControl.SelectedItem))
                    {
                        _hostControl.SelectedItem = null;
                    }
                }
            }
        }

        /// <summary>
        /// Pending contextual name. It stays set until a visible tab with that name is found, so
        /// each later ribbon-originated selection change retries the search.
        /// </summary>
        private string _lastContextualTabName;
        private void HostControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(_isChangingIndex) { return; }
            try
            {
                _updatingActiveViewsInHostControlSelectionChanged = true;
                // Ignores SelectionChanged events bubbling up from nested selectors inside the
                // tabs; only the ribbon's own tab selection changes the region.
                if (e.OriginalSource == sender)
                {
                    foreach (object item in e.RemovedItems)
                    {
                        if (Region.Views.Contains(item) && Region.ActiveViews.Contains(item))
                        {
                            Region.Deactivate(item);
                        }
                    }

                    foreach (object item in e.AddedItems)
                    {
                        if (Region.Views.Contains(item) && !Region.ActiveViews.Contains(item))
                        {
                            Region.Activate(item);
                        }
                    }

                    // Only the first removed item counts, and only when nothing was selected in
                    // its place, as happens when the selected tab goes away. A tab without a
                    // ContextualTabName stores null, which clears any pending name.
                    for (int i = 0; i < e.RemovedItems.Count; i++)
                    {
                        var removedItem = e.RemovedItems[i];
                        if (Region.Views.Contains(removedItem) &&
                            i == 0 &&
                            removedItem is RibbonTab &&
                            e.AddedItems.Count == 0)
                        {
                            // remember the contextual tab name that's being removed so we can select another tab
                            // with the same name once all the tabs are removed, causing the first to disappear
                            _lastContextualTabName = RibbonRegionAdapter.GetContextualTabName((RibbonTab)removedItem);
                            break;
                        }
                    }

                    if (_lastContextualTabName != null)
                    {
                        // Scans Items in order and selects the first visible RibbonTab with the
                        // remembered name, clearing the name before selecting.
                        for (int i = 0; i < _hostControl.Items.Count; i++)
                        {
                            var item = _hostControl.Items[i];
                            if (item is RibbonTab)
                            {
                                var tab = (RibbonTab)item;
                                if (tab.Visibility == Visibility.Visible)
                                {
                                    var tabName = RibbonRegionAdapter.GetContextualTabName(tab);
                                    if (tabName == _lastContextualTabName)
                                    {
                                        try
                                        {
                                            _lastContextualTabName = null;
                                            _isChangingIndex = true;
                                            // Setting SelectedIndex raises SelectionChanged again;
                                            // with _isChangingIndex set, that nested call returns
                                            // at its first line and so skips the activation steps
                                            // above.
                                            _hostControl.SelectedIndex = i;
                                        }
                                        finally
                                        {
                                            _isChangingIndex = false;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally, so an exception from Activate or Deactivate cannot leave
                // later active-view changes ignored.
                _updatingActiveViewsInHostControlSelectionChanged = false;
            }
        }

        /// <summary>
        /// Connects the behaviour and it's associated <see cref="IRegion"/> and <see cref="IHostAwareRegionBehavior.HostControl"/>
        /// together, synchronizing the items in both.
        /// </summary>
        protected override void OnAttach()
        {
            // Items are added to the ribbon directly, which WPF refuses while ItemsSource is in
            // use, so a set or bound ItemsSource is rejected up front.
            if (_hostControl.ItemsSource != null ||
                BindingOperations.GetBinding(_hostControl, ItemsControl.ItemsSourceProperty) != null)
            {
                throw new InvalidOperationException("Items control has items source.");
            }

            // Synchronizing before subscribing keeps the Region.Add calls in SynchronizeItems from
            // reaching Views_CollectionChanged and inserting the ribbon's own items a second time.
            SynchronizeItems();

            _hostControl.SelectionChanged += HostControlSelectionChanged;
            Region.ActiveViews.CollectionChanged += ActiveViews_CollectionChanged;
            Region.Views.CollectionChanged += Views_CollectionChanged;
        }

        private void SynchronizeItems()
        {
            // Takes a snapshot first: the next loop appends region views to Items, and only the
            // ribbon's original items should be added back to the region.
            var originalItems = new List<object>();
            foreach (object item in _hostControl.Items)
            {
                originalItems.Add(item);
            }

            foreach (object view in Region.Views)
            {
                _hostControl.Items.Add(view);
            }

            foreach (object item in originalItems)
            {
                Region.Add(item);
            }
        }

        private void Views_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Inserts consecutively from the reported start index: two views added at index 2
                // land at positions 2 and 3.
                int newItemIndex = e.NewStartingIndex;

                foreach (object newItem in e.NewItems)
                {
                    _hostControl.Items.Insert(newItemIndex++, newItem);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Only Add and Remove are mirrored; other collection actions leave Items
                // unchanged.
                foreach (object oldItem in e.OldItems)
                {
                    _hostControl.Items.Remove(oldItem);
                }
            }
        }
    }
}
