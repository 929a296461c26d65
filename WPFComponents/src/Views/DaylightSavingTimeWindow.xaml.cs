/*
 * Code-behind for the daylight saving time window, whose one handler makes a left mouse-down on an
 * editable cell focus that cell and select it, or select its row when the grid selects full rows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WPFComponents.Utils;

namespace WPFComponents.Views
{
    public partial class DaylightSavingTimeWindow
    {
        public DaylightSavingTimeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cells that are editing or read-only are left alone. FindVisualParent looks up the
        /// containing grid and row, and a null result skips selection. Selection is set only when
        /// not already set, so an already selected row or cell keeps its state.
        /// </summary>
        private void DataGridCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (cell != null && !cell.IsEditing && !cell.IsReadOnly)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                DataGrid grid = cell.FindVisualParent<DataGrid>();
                if (grid != null)
                {
                    if (grid.SelectionUnit == DataGridSelectionUnit.FullRow)
                    {
                        DataGridRow row = cell.FindVisualParent<DataGridRow>();
                        if (row != null && !row.IsSelected)
                        {
                            row.IsSelected = true;
                        }
                    }
                    else
                    {
                        if (!cell.IsSelected)
                            cell.IsSelected = true;
                    }
                }
            }
        }
    }
}
