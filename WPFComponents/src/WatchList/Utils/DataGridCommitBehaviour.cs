/*
 * Keeps DataGrid edits from being left open. An attached boolean hooks three handlers onto a grid.
 * They commit a pending row edit or new row when keyboard focus leaves the grid or its data
 * context changes, and cancel it on Escape. Every handler works through the grid's Items as an
 * IEditableCollectionView and deals with an edited item before a pending new item. Focus that
 * moves into a ComboBox dropdown inside the grid counts as staying in the grid; this is found by
 * walking the visual tree with the FindParentControl extension at the end.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media;

namespace WPFComponents.WatchList.Utils
{
    public class DataGridCommitBehaviour
    {
        #region Dependency property

        /// <summary>
        /// Set on a DataGrid in XAML and false by default. The change callback runs only when the
        /// value actually changes, so setting true twice does not subscribe the handlers twice.
        /// </summary>
        public static readonly DependencyProperty DataGridCommitProperty =
            DependencyProperty.RegisterAttached("DataGridCommit",
            typeof(bool), typeof(DataGridCommitBehaviour),
            new UIPropertyMetadata(false, OnDataGridCommitChanged));

        public static bool GetDataGridCommit(DataGrid datagrid)
        {
            return (bool)datagrid.GetValue(DataGridCommitProperty);
        }

        public static void SetDataGridCommit(DataGrid datagrid, bool value)
        {
            datagrid.SetValue(DataGridCommitProperty, value);
        }

        #endregion Dependency property

        #region Methods

        private static void OnDataGridCommitChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            var datagrid = depObj as DataGrid;
            
            if (datagrid == null)
            {
                return;
            }

            if(!(e.NewValue is bool))
            {
                return;
            }

            // The handlers are static methods, so -= removes the same delegates that += added.
            if ((bool)e.NewValue)
            {
                datagrid.LostKeyboardFocus += CommitDataGridOnLostFocus;
                datagrid.DataContextChanged += CommitDataGridOnDataContextChanged;
                datagrid.PreviewKeyDown += DatagridPreviewKeyDown;
            }
            else
            {
                datagrid.LostKeyboardFocus -= CommitDataGridOnLostFocus;
                datagrid.DataContextChanged -= CommitDataGridOnDataContextChanged;
                datagrid.PreviewKeyDown -= DatagridPreviewKeyDown;
            }
        }

        private static void DatagridPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key  == Key.Escape)
            {
                var datagrid = sender as DataGrid;
                if (datagrid == null)
                {
                    return;
                }

                // DataGrid.Items is an ItemCollection, which implements IEditableCollectionView,
                // so the grid's pending edit state can be read and ended through it.
                IEditableCollectionView collectionView = datagrid.Items;

                if (collectionView.IsEditingItem)
                {
                    collectionView.CancelEdit();
                }
                else if (collectionView.IsAddingNew)
                {
                    collectionView.CancelNew();
                }
            }
        }

        private static void CommitDataGridOnLostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var datagrid = sender as DataGrid;
            if (datagrid == null)
            {
                return;
            }

            // When no element has keyboard focus, the method returns and the edit stays open.
            var focusedElementCandidate = Keyboard.FocusedElement as UIElement;
            if (focusedElementCandidate == null)
            {
                return;
            }

            // Focus moving within the same grid, such as from one cell's editor to another, must
            // not commit. Only focus that lands outside the grid does.
            var focusedElement = GetParentDatagrid(focusedElementCandidate);
            if (focusedElement == datagrid)
            {
                return;
            }

            IEditableCollectionView collectionView = datagrid.Items;

            if (collectionView.IsEditingItem)
            {
                collectionView.CommitEdit();
            }
            else if (collectionView.IsAddingNew)
            {
                collectionView.CommitNew();
            }
        }

        /// <summary>
        /// A ComboBoxItem sits in the dropdown popup, whose visual tree is not under the grid. The
        /// walk therefore goes from the item to its ItemsPresenter, then through TemplatedParent to
        /// the owning ComboBox, and up from there. Returns null when the item has no ItemsPresenter
        /// ancestor, and the caller treats that as focus outside the grid.
        /// </summary>
        private static DataGrid GetParentDatagrid(UIElement element)
        {
            UIElement parentCandidate;

            if (element is ComboBoxItem)
            {
                var itemsPresenter = (element as ComboBoxItem).FindParentControl<ItemsPresenter>();
                if (itemsPresenter == null)
                {
                    return null;
                }

                parentCandidate = itemsPresenter.TemplatedParent as ComboBox;
            }
            else
            {
                parentCandidate = element;
            }

            return parentCandidate.FindParentControl<DataGrid>();
        }

        /// <summary>
        /// Ends any open edit or pending new row by committing it when the grid's data context is
        /// replaced.
        /// </summary>
        private static void CommitDataGridOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var datagrid = sender as DataGrid;
            if (datagrid == null)
            {
                return;
            }

            IEditableCollectionView collectionView = datagrid.Items;
            if (collectionView.IsEditingItem)
            {
                collectionView.CommitEdit();
            }
            else if (collectionView.IsAddingNew)
            {
                collectionView.CommitNew();
            }
        }

        #endregion Methods
    }

    public static class VisualTreeFinder
    {
        /// <summary>
        /// Returns the nearest visual ancestor of type T. The search starts at the element's
        /// parent, so the element itself is never returned. Returns null when the root is reached
        /// without a match.
        /// </summary>
        public static T FindParentControl<T>(this DependencyObject outerDepObj) where T : DependencyObject
        {
            DependencyObject Parent = VisualTreeHelper.GetParent(outerDepObj);
            if (Parent == null)
                return null;

            if(Parent is T)
            {
                return Parent as T;
            }

            while(Parent != null)
            {
                if (Parent is T)
                {
                    return Parent as T;
                }

                Parent = VisualTreeHelper.GetParent(Parent);
            }

            return null;
        }
    }
}
