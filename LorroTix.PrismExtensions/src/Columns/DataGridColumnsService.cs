/*
 * Adds attached properties that let a DataGrid take extra columns from a bound list and keep its
 * columns ordered. When AppendedColumnsSource is set to an observable IList<DataGridColumn>, a
 * SortingCollectionsSynchronizer copies those columns into grid.Columns and follows later changes.
 * It takes the grid's Comparer as its sort rule. Synchronizers are stored in a static dictionary
 * keyed by their source list. Replacing the source unhooks the old synchronizer and removes the
 * old list's columns first. Setting Comparer re-sorts grid.Columns at once, and ColumnSortingHint
 * is the per-column key read by the default comparer.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using LorroTix.Collections;
using LorroTix.Collections.Weak;
using System;
using System.Collections.Generic;

namespace LorroTix.PrismExtensions.Columns
{
    public class DataGridColumnsService
    {
        /// <summary>
        /// Keyed by source list; the lookup stops a list that is already present from getting a
        /// second synchronizer, even if it is set on another grid.
        /// </summary>
        static WeakKeyDictionary<INotifyCollectionChanged, CollectionsSynchronizer<DataGridColumn>> _collectionsSynchronizers;
        /// <summary>
        /// The property fields below have no initializers, so they are assigned here before any
        /// getter or setter can use them.
        /// </summary>
        static DataGridColumnsService()
        {
            AppendedColumnsSourceProperty = DependencyProperty.RegisterAttached("AppendedColumnsSource",
                typeof(IList<DataGridColumn>), typeof(DataGridColumnsService), new UIPropertyMetadata(OnAppendedColumnsSourceChanged));

            // The default value is a single DataGridColumnComparer instance shared by every grid
            // that does not set its own.
            ComparerProperty = DependencyProperty.RegisterAttached("Comparer",
                typeof(IComparer<DataGridColumn>), typeof(DataGridColumnsService), new UIPropertyMetadata(new DataGridColumnComparer(), OnComparerChanged));

            // NotDataBindable forbids data binding on the hint, so it is meant to be set with a
            // plain value.
            ColumnSortingHintProperty = DependencyProperty.RegisterAttached("ColumnSortingHint",
                typeof(string), typeof(DataGridColumnsService), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.NotDataBindable));

            _collectionsSynchronizers = new WeakKeyDictionary<INotifyCollectionChanged,CollectionsSynchronizer<DataGridColumn>>();
        }
        public static readonly DependencyProperty AppendedColumnsSourceProperty;
        [AttachedPropertyBrowsableForType(typeof(DataGrid))]
        public static IList<DataGridColumn> GetAppendedColumnsSource(DataGrid obj)
        {
            return (IList<DataGridColumn>)obj.GetValue(AppendedColumnsSourceProperty);
        }
        [AttachedPropertyBrowsableForType(typeof(DataGrid))]
        public static void SetAppendedColumnsSource(DataGrid obj, IList<DataGridColumn> value)
        {
            obj.SetValue(AppendedColumnsSourceProperty, value);
        }

        private static void OnAppendedColumnsSourceChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            DataGrid grid = source as DataGrid;
            if (grid == null)
            {
                return;
            }
            // The old source is unhooked, and its columns removed, before the new one is attached.
            if (e.OldValue is INotifyCollectionChanged)
            {
                INotifyCollectionChanged nc = (INotifyCollectionChanged)e.OldValue;
                // Cleanup happens only for a registered old source; its columns are removed from
                // the grid by reference.
                if (_collectionsSynchronizers.ContainsKey(nc))
                {
                    _collectionsSynchronizers[nc].UnhookCollections(nc);
                    _collectionsSynchronizers.Remove(nc);
                    IList<DataGridColumn> oldSrc = e.OldValue as IList<DataGridColumn>;
                    if (oldSrc != null)
                    {
                        foreach (DataGridColumn col in oldSrc)
                            grid.Columns.Remove(col);
                    }
                }
            }
            if (e.NewValue is INotifyCollectionChanged)
            {
                IList<DataGridColumn> src = e.NewValue as IList<DataGridColumn>;
                INotifyCollectionChanged nc = (INotifyCollectionChanged)e.NewValue;
                // The new value must be both an IList<DataGridColumn> and INotifyCollectionChanged
                // before a synchronizer is made.
                if (src != null && !_collectionsSynchronizers.ContainsKey(nc))
                {
                    // Passing true copies the list's current columns into the grid right away, and
                    // the grid's own columns count toward the offset.
                    var cs = new SortingCollectionsSynchronizer<DataGridColumn>(src, grid.Columns, true);
                    // The comparer is read from the grid at the moment the source is attached.
                    cs.Comparer = GetComparer(grid);
                    cs.KeepTargetSorted = true;
                    _collectionsSynchronizers.Add(nc, cs);
                }
            }
        }

        public static readonly DependencyProperty ComparerProperty;
        [AttachedPropertyBrowsableForType(typeof(DataGrid))]
        public static IComparer<DataGridColumn> GetComparer(DataGrid obj)
        {
            return (IComparer<DataGridColumn>)obj.GetValue(ComparerProperty);
        }
        [AttachedPropertyBrowsableForType(typeof(DataGrid))]
        public static void SetComparer(DataGrid obj, IComparer<DataGridColumn> value)
        {
            obj.SetValue(ComparerProperty, value);
        }
        /// <summary>
        /// Sorts grid.Columns in place with the new comparer; a null comparer leaves the current
        /// order unchanged.
        /// </summary>
        private static void OnComparerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGrid grid = d as DataGrid;
            if (grid == null)
            {
                return;
            }
            IComparer<DataGridColumn> cmp = GetComparer(grid);
            if (cmp!=null)
                grid.Columns.Sort(cmp);
        }
        public static readonly DependencyProperty ColumnSortingHintProperty;
        [AttachedPropertyBrowsableForType(typeof(DataGridColumn))]
        public static string GetColumnSortingHint(DataGridColumn obj)
        {
            return (string)obj.GetValue(ColumnSortingHintProperty);
        }
        [AttachedPropertyBrowsableForType(typeof(DataGridColumn))]
        public static void SetColumnSortingHint(DataGridColumn obj, string value)
        {
            obj.SetValue(ColumnSortingHintProperty, value);
        }
    }
}
