/*
 * Attached property for a DataGrid: whenever the bound DayLightSaving value changes, the grid
 * scrolls its current selection into view. Other element types and grids with no selection are
 * left alone.
 */
using System.Windows;
using System.Windows.Controls;
using Data;

namespace WPFComponents.Views
{
    public class SelectedSavingAttachedProperty
    {
        public static readonly DependencyProperty SelectingItemProperty =
            DependencyProperty.RegisterAttached(
                "SelectingItem",
                typeof(DayLightSaving),
                typeof(SelectedSavingAttachedProperty),
                new PropertyMetadata(null, OnSelectingItemChanged));

        public static DayLightSaving GetSelectingItem(DependencyObject target)
        { return (DayLightSaving)target.GetValue(SelectingItemProperty); }

        public static void SetSelectingItem(DependencyObject target, DayLightSaving value)
        { target.SetValue(SelectingItemProperty, value); }

        static void OnSelectingItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid == null || grid.SelectedItem == null) return;
            // The scroll is queued on the dispatcher, so it runs after the selection change has
            // been processed, and UpdateLayout makes sure the rows are measured first.
            grid.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                grid.UpdateLayout();
                grid.ScrollIntoView(grid.SelectedItem, null);
            }));
        }
    } 
}
