/*
 * Orders list rows by the text of one column, read as the type given by the column header's Tag,
 * or by the first row's IResultListItem.ValueType when the Tag is null. Strings are compared with
 * String.Compare, int and long columns by their parsed leading number, and DateTime columns by the
 * parsed date. Any other type makes every pair compare equal. Descending order negates the result,
 * and any other SortOrder value returns 0.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

namespace Components.FilterableVirtualListView
{
	public class ListViewColumnSorter : IComparer<ListViewItem> 
	{
		readonly ListView.ColumnHeaderCollection _ownerColumns;

		public ListViewColumnSorter(ListView.ColumnHeaderCollection columns)
		{
			SortColumn = 0;
			SortOrder = SortOrder.Ascending;
			_ownerColumns = columns;
		}

		public int SortColumn { get; set; }

		public SortOrder SortOrder { get; set; }
		
		public int Compare(ListViewItem listviewX, ListViewItem listviewY)
		{
		    if (SortColumn < 0)
		    {
		        throw new ArgumentException("column must be >= 0");
		    }
		    
		    // The cast requires the first row to implement IResultListItem, and only that row's
		    // type is used for both sides.
		    var valueType = ((IResultListItem) listviewX).ValueType;
		    
		    var leftItem = listviewX.SubItems[SortColumn];
		    var rightItem = listviewY.SubItems[SortColumn];
		    // The header Tag must be a Type or null, otherwise the cast fails.
		    var columnType = (Type) _ownerColumns[SortColumn].Tag ?? valueType;
		    
		    var result = CompareListviewSubitems(columnType, leftItem, rightItem);
		    
		    if (SortOrder == SortOrder.Ascending)
		    {
		        return result;
		    }
		    
		    if (SortOrder == SortOrder.Descending)
            {
                return -result;
            }
		    
		    return 0;
		}

	    private static int CompareListviewSubitems(Type columnType, ListViewItem.ListViewSubItem left, ListViewItem.ListViewSubItem right)
	    {
	        var compareResult = 0;
		    
		    if (columnType == typeof(string))
		    {
		        compareResult = String.Compare(left.Text, right.Text);
		    }
		    else if (columnType == typeof(int) || columnType == typeof(long))
		    {
		        var leftNumber = ParseNumber(left.Text);
		        var rightNumber = ParseNumber(right.Text);
		        compareResult = leftNumber.CompareTo(rightNumber);
		    }
		    else if (columnType == typeof(DateTime))
		    {
		        var leftDate = ParseDateTime(left.Text);
		        var rightDate = ParseDateTime(right.Text);
		        compareResult = leftDate.CompareTo(rightDate);
		    }
	        return compareResult;
	    }

	    private static DateTime ParseDateTime(string text)
	    {
	        DateTime x;
	        if (DateTime.TryParse(text, out x))
	        {
	            return x;
	        }
            
	        // Text that does not parse gets MaxValue, so in ascending order such rows sort after
	        // every valid date.
	        return DateTime.MaxValue;
	    }

	    /// <summary>
	    /// Only the leading digits are read: "0x1F" gives 31, "42abc" gives 42, "abc" and "-5" give
	    /// 0, and "0X1F" gives 0 because only the lowercase prefix is treated as hex.
	    /// </summary>
	    private static long ParseNumber(string text)
        {
            var number = 0L;
            if (text.StartsWith("0x"))
            {
                number = text.Substring(2).TakeWhile(Uri.IsHexDigit).Aggregate(number, (current, c) => current*16 + Uri.FromHex(c));
            }
            else
            {
                number = text.TakeWhile(char.IsDigit).Aggregate(number, (current, c) =>  current*10 + long.Parse(c.ToString()));
            }
            return number;
        }
    }
}
