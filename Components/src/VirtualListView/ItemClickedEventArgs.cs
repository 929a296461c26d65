/*
 * Event data carrying one clicked ListViewItem in a public field that handlers can overwrite.
 */
using System;
using System.Windows.Forms;

namespace Components.VirtualListView
{
	public class ItemClickedEventArgs : EventArgs
	{
		public ListViewItem ClickedItem;

		public ItemClickedEventArgs(ListViewItem clickedItem)
		{
			ClickedItem = clickedItem;
		}
	}
}
