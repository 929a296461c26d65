/*
 * Orders DataGrid columns by comparing their ColumnSortingHint attached values with
 * String.Compare; DataGridColumnsService uses it as the default Comparer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace LorroTix.PrismExtensions.Columns
{
    public class DataGridColumnComparer : IComparer<DataGridColumn>
    {
        public int Compare(DataGridColumn x, DataGridColumn y)
        {
            string xStr = DataGridColumnsService.GetColumnSortingHint(x);
            string yStr = DataGridColumnsService.GetColumnSortingHint(y);
            // String.Compare ranks null below any string, so a column whose hint is set to null
            // sorts before hinted columns.
            return String.Compare(xStr, yStr);
        }
    }
}
