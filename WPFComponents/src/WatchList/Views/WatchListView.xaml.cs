/*
 * Code-behind for editing one watch list. It follows DataContext changes to listen for new entries
 * on the current view model, and when an entry is added it scrolls to the last grid row and starts
 * editing it. It also makes a single left click focus and select an editable cell, exposes
 * focusing the name box to the parent editor, and turns clicks in the tree of type nodes into
 * check toggles.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WPFComponents.Utils;
using WPFComponents.WatchList.ViewModels;
using WPFComponents.WatchList.Utils;

namespace WPFComponents.WatchList.Views
{
    /// <summary>
    /// Interaction logic for WatchListView.xaml
    /// </summary>
    public partial class WatchListView : UserControl
    {
        public WatchListView()
        {
            InitializeComponent();
            DataContextChanged += WatchListViewDataContextChanged; 
        }

        private void WatchListViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)   
        {
            // Unhooks the previous model before hooking the new one, so only the current model can
            // start edits in this view.
            if (e.OldValue != null)
            {
                var model = e.OldValue as IWatchListViewModel;
                if (model != null)
                    model.AddedEntry -= OnNewEntry;
            }


            if (e.NewValue != null)
            {
                var model = e.NewValue as IWatchListViewModel;
                if (model !=null)
                    model.AddedEntry += OnNewEntry;
            }
        }

        private void OnNewEntry(object sender, EventArgs e)
        {
            // Takes the new entry to be the last item in the grid. An empty grid does nothing.
            var watchListEntry = entries.Items.Cast<WatchListEntry>().LastOrDefault();
            if (watchListEntry == null)
                return;

            EditEntry(watchListEntry);
        }

        private void EditEntry(WatchListEntry watchListEntry)
        {
             entries.ScrollIntoView(watchListEntry);
            // Update the visual tree with the ScrollIntoView
            
			entries.UpdateLayout();
			
			// A row container exists only once the row is realized, which is why ScrollIntoView
			// and UpdateLayout run before this lookup.
			DataGridRow currentRow = (DataGridRow)entries.ItemContainerGenerator.ContainerFromItem(watchListEntry);

			// Moves focus from the row to its next focusable element so that the grid has a
			// current cell for BeginEdit to put into edit mode.
			currentRow.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
			entries.BeginEdit();
        }

        private void DataGridCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var cell = sender as DataGridCell;
            // Read-only cells and cells already editing are left to the grid. The event is not
            // marked handled, so the click continues once focus and selection are set.
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
				DataGrid dataGrid = cell.FindVisualParent<DataGrid>();
                if (dataGrid != null)
                {
                    // In cell selection modes the cell itself is selected, and in full-row mode
                    // its containing row is.
                    if (dataGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        if (!cell.IsSelected)
                            cell.IsSelected = true;
                    }
                    else
                    {
						DataGridRow row = cell.FindVisualParent<DataGridRow>();
                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                }
            }
        }

        public void SetFocusOnName()
        {
            listName.Focus();
        }

        /// <summary>
        /// Hit-tests the tree at the sender's top-left corner, translated into tree coordinates,
        /// then walks visual parents up to the nearest TreeViewItem. Returns null if there is none.
        /// </summary>
        private static TreeViewItem GetTreeViewItemClicked(UIElement sender, UIElement treeView)
        {
            Point p = sender.TranslatePoint(new Point(), treeView);
            var element = treeView.InputHitTest(p) as DependencyObject;
            while (element != null)
            {
                if (element is TreeViewItem)
                    return element as TreeViewItem;

                element = VisualTreeHelper.GetParent(element);
            }
            return null;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // When FindParentControl finds a ScrollViewer above the element under the mouse, the
            // method returns without marking the event handled.
            var currComponent     = Mouse.DirectlyOver as DependencyObject;
            if (currComponent != null)
            {
                ScrollViewer scrollViewer = currComponent.FindParentControl<ScrollViewer>();
                if (scrollViewer != null)
                {
                    return;
                }
            }
            var treeView          = sender as TreeView;
            if (treeView != null)
            {
                var treeViewItemClick = GetTreeViewItemClicked(e.OriginalSource as FrameworkElement, treeView);
                if (treeViewItemClick != null)
                {
                    var dataType          = treeViewItemClick.DataContext as TreeDataTypeNodeVM;
                    if (dataType != null)
                    {
                        // A null IsChecked is first replaced by IsInitiallySelected and then
                        // inverted, so null with IsInitiallySelected true becomes false.
                        dataType.IsChecked = !(dataType.IsChecked ?? dataType.IsInitiallySelected);
                    }
                }
            }
            // Every path past the ScrollViewer check marks the event handled, so this preview
            // click is routed no further.
            e.Handled = true;
        }
    }
}
