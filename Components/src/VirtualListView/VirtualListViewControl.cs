/*
 * A list view that runs in virtual mode, keeping its rows in a VirtualListViewItemCollection and
 * exposing list-style methods that pass straight through to it. Events from the collection and the
 * base ListView are re-raised through this control's own events, most of them with the control as
 * sender. Every selection change rebuilds a separate selected-items collection from
 * SelectedIndices. Clicking a column header flips or sets the sort column and direction, then
 * re-sorts the collection. A context menu copies selected rows or the last clicked cell to the
 * clipboard, removes selected rows, and can show an optional Clear item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Common.Resources;
using Components.FilterableVirtualListView;
using Components.DoubleBufferedListView;
using System.Linq;

namespace Components.VirtualListView
{
	public class VirtualListViewControl : Components.DoubleBufferedListView.DoubleBufferedListViewControl
	{
		#region -->> Package specific fields <<--

		/// <summary>
		/// Appended after every non-empty cell text when selected rows are copied.
		/// </summary>
		private const string SPACE_DELIMITER = " ";
		/// <summary>
		/// Name of the Clear menu item, used to check for it, add it and remove it, so ShowClear
		/// never adds it twice.
		/// </summary>
		private const string SHOW_CLEAR_KEY = "ClearKey";

		/// <summary>
		/// Holds the sort column and direction; OnColumnClick changes them and Sort passes the
		/// sorter to the collection.
		/// </summary>
		private readonly ListViewColumnSorter _sorter;
		/// <summary>
		/// Row storage behind the virtual view; the view, the selection mirror, copying and removal
		/// all read rows from here by index.
		/// </summary>
		protected VirtualListViewItemCollection _items;
		/// <summary>
		/// Rebuilt from SelectedIndices on every selection change, so it always reflects the
		/// current selection.
		/// </summary>
		private readonly FastSelectedListViewItemCollection _selectedItems;
		/// <summary>
		/// Cell under the last mouse click, read by the Copy Cell menu item.
		/// </summary>
		private ListViewItem.ListViewSubItem _selectedSubItem;

		#endregion -->> Package specific fields <<--

		#region -->> Package specific events <<--

		public event EventHandler ItemCountChanged;

		public event EventHandler<ItemsChangedEventArgs> ItemsChanged;

		/// <summary>
		/// A public delegate field, not an event, so outside code can also assign or invoke it
		/// directly; raised when a click lands on a row.
		/// </summary>
		public EventHandler<ItemClickedEventArgs> ItemClicked;

		/// <summary>
		/// Shadows the base event with a field; base SelectedIndexChanged is forwarded to it with
		/// this control as sender.
		/// </summary>
		public new EventHandler SelectedIndexChanged;

		/// <summary>
		/// Shadows the base event in the same way as SelectedIndexChanged and is raised from base
		/// DoubleClick with this control as sender.
		/// </summary>
		public new EventHandler DoubleClick;

		#endregion -->> Package specific events <<--

		#region -->> Constructor <<--

		public VirtualListViewControl()
			: base()
		{
			// In virtual mode the view asks for each row through RetrieveVirtualItem, which is
			// served from _items.
			VirtualMode = true;
			_items = new VirtualListViewItemCollection(this);
			_items.OnItemCountChanged += OnItemsCountChanged;
			_items.OnItemsChanged += OnItemsChanged;

			_sorter = new ListViewColumnSorter(Columns);

			_selectedItems = new FastSelectedListViewItemCollection(this);
			RetrieveVirtualItem += OnRetrieveVirtualItem;
			ItemSelectionChanged += OnItemSelectionChanged;
			// Range selections raise a different event, so the same handler is attached here to
			// keep the mirror current after shift-selection.
			VirtualItemsSelectionRangeChanged += OnItemSelectionChanged;
			base.DoubleClick += OnDoubleClick;
			MouseClick += OnMouseClick;
			base.SelectedIndexChanged += OnSelectedIndexChanged;

			ColumnClick += OnColumnClick;

			// Sets this control's ContextMenuStrip to its own menu, replacing any menu already
			// assigned.
			AddContextMenu();
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes whichever menu is assigned at that point, which is the built-in one unless
			// it was replaced.
			if (ContextMenuStrip != null)
			{
				ContextMenuStrip.Dispose();
			}

			base.Dispose(disposing);
		}

		private void OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			var clickedColumn = e.Column;

			// Determine if clicked column is already the column that is being sorted.
			if (clickedColumn == _sorter.SortColumn)
			{
				// Reverse the current sort direction for this column.
				_sorter.SortOrder = _sorter.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			}
			else
			{
				// Set the column number that is to be sorted; default to ascending.
				_sorter.SortColumn = clickedColumn;
				_sorter.SortOrder = SortOrder.Ascending;
			}

			// Example: clicking column 2 twice sorts it ascending, then descending; clicking
			// column 0 afterwards sorts column 0 ascending.
			Sort();
		}

		#endregion

		private void AddContextMenu()
		{
			ContextMenuStrip = resultsViewMenu;
			ContextMenuStrip.Items.AddRange(new ToolStripItem[] { copyToolStripMenuItem, removeRowsToolStripMenuItem });
			copyToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { rowToolStripMenuItem, cellToolStripMenuItem });
			// Menu captions are looked up by resource key rather than written in code.
			copyToolStripMenuItem.Text = ResourceService.GetString("ComponentsVirtualListViewVirtualListViewControlcopyToolStripMenuItem");
			rowToolStripMenuItem.Text = ResourceService.GetString("ComponentsVirtualListViewVirtualListViewControlrowToolStripMenuItem");
			rowToolStripMenuItem.Click += RowToolStripMenuItemClick;
			cellToolStripMenuItem.Text = ResourceService.GetString("GlobalCell");
			cellToolStripMenuItem.Click += CellToolStripMenuItemClick;
			removeRowsToolStripMenuItem.Text = ResourceService.GetString("GlobalRemoveRows");
			removeRowsToolStripMenuItem.Click += RemoveRowsToolStripMenuItemClick;
		}

		private void OnClearClick(object sender, EventArgs e)
		{
			Clear();
		}

		#region -->> Public Members <<--

		#region -->> IList<T> Members <<--

		public IEnumerator<ListViewItem> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		public virtual void Add(ListViewItem item)
		{
			_items.Add(item);

			if (AutoScrollToLastItem)
			{
				// Assumes Add increased the row count; with no rows the index would be -1.
				Items[Items.Count - 1].EnsureVisible();
			}
		}

		public virtual void AddRange(IEnumerable<ListViewItem> items)
		{
			_items.AddRange(items);

			// Unlike Add, this checks for an empty list, because AddRange may have added nothing.
			if (AutoScrollToLastItem && Items.Count > 0)
			{
				Items[Items.Count - 1].EnsureVisible();
			}
		}

		public void Sort()
		{
			_items.Sort(_sorter);
		}

		public virtual void Clear()
		{
			_items.Clear();
		}

		public bool Contains(ListViewItem item)
		{
			return _items.Contains(item);
		}

		public void CopyTo(ListViewItem[] array, int arrayIndex)
		{
			_items.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public bool IsReadOnly
		{
			// The control always allows changes through Add, Insert, Remove and the indexer.
			get { return false; }
		}

		public int IndexOf(ListViewItem item)
		{
			return _items.IndexOf(item);
		}

		public virtual void Insert(int index, ListViewItem item)
		{
			_items.Insert(index, item);
		}

		public virtual bool Remove(ListViewItem item)
		{
			return _items.Remove(item);
		}

		public virtual int RemoveRange(IEnumerable<ListViewItem> items)
		{
			return _items.RemoveRange(items);
		}

		public virtual void RemoveAt(int index)
		{
			_items.RemoveAt(index);
		}

		public ListViewItem this[int index]
		{
			get
			{
				return _items[index];
			}
			set
			{
				_items[index] = value;
			}
		}

		#endregion

		#endregion -->> Public Members <<--

		#region -->> Package specific members <<--

		[Description("Determines whether items should be auto scrolled on add")]
		public bool AutoScrollToLastItem { get; set; }

		[Description("Determines whether to show Clear action in Right-Click-Menu")]
		public bool ShowClear
		{
			get { return _showClear; }
			set
			{
				// Setting true adds the Clear item only if it is missing; setting false removes it
				// by name and does nothing if it is absent.
				_showClear = value;
				if (value)
				{
					if (!resultsViewMenu.Items.ContainsKey(SHOW_CLEAR_KEY))
					{
						var menuItem = new ToolStripMenuItem(ResourceService.GetString("GlobalClear"), null, OnClearClick, SHOW_CLEAR_KEY);
						resultsViewMenu.Items.Add(menuItem);
					}
				}
				else
				{
					resultsViewMenu.Items.RemoveByKey(SHOW_CLEAR_KEY);
				}
			}
		}

		public bool ShowRemove
		{
			// Only the item's visibility changes; the item stays in the menu.
			get { return removeRowsToolStripMenuItem.Visible; }
			set { removeRowsToolStripMenuItem.Visible = value; }
		}

		#region -->> Event Handlers <<--

		private bool _showClear;

		protected void OnItemsChanged(object sendet, ItemsChangedEventArgs e)
		{
			if (ItemsChanged != null)
			{
				// Re-raised with this control as sender, unlike ItemCountChanged.
				ItemsChanged(this, e);
			}
		}

		protected void OnItemsCountChanged(object sender, EventArgs e)
		{
			if (ItemCountChanged != null)
			{
				// Forwards the collection as sender, not this control.
				ItemCountChanged(sender, e);
			}
		}

		protected void OnRetrieveVirtualItem(Object sender, RetrieveVirtualItemEventArgs e)
		{
			// The view asks for rows by index, so view row i is always collection item i.
			e.Item = _items[e.ItemIndex];
		}

		private void OnItemSelectionChanged(object sender, EventArgs e)
		{
			// Rebuilds the mirror from the current selection, for one item or a range of them.
			_selectedItems.InternalClear();
			// Selected indices point into _items, since the view holds no items of its own.
			foreach (int index in SelectedIndices)
			{
				_selectedItems.InternalAdd(_items[index]);
			}
		}

		private void OnDoubleClick(object sender, EventArgs e)
		{
			if (DoubleClick != null)
			{
				DoubleClick(this, e);
			}
		}

		private void OnMouseClick(object sender, MouseEventArgs e)
		{
			var hit = HitTest(e.Location);
			// Remembered for the Copy Cell menu item; null when the click missed a cell.
			_selectedSubItem = hit.SubItem;

			// Raised only when the click hit a row; a click on empty space still resets the
			// remembered cell.
			if ((hit.Item != null) && (ItemClicked != null))
			{
				ItemClicked(this, new ItemClickedEventArgs(hit.Item));
			}
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			if (SelectedIndexChanged != null)
			{
				SelectedIndexChanged(this, e);
			}
		}

		#endregion

		public FastSelectedListViewItemCollection SelectedItems
		{
			get { return _selectedItems; }
		}

		/// <summary>
		/// Defaults to every column in order, so three columns give {0, 1, 2}; subclasses can
		/// override it to return fewer.
		/// </summary>
		protected virtual int[] ExportableColumnsIndices
		{
			get
			{
				var indices = new int[Columns.Count];
				for (int i = 0; i < Columns.Count; i++)
				{
					indices[i] = i;
				}

				return indices;
			}
		}

		#region -->> Context Menu <<--

		private readonly ContextMenuStrip resultsViewMenu = new ContextMenuStrip();
		private readonly ToolStripMenuItem copyToolStripMenuItem = new ToolStripMenuItem();
		private readonly ToolStripMenuItem rowToolStripMenuItem = new ToolStripMenuItem();
		private readonly ToolStripMenuItem cellToolStripMenuItem = new ToolStripMenuItem();
		private readonly ToolStripMenuItem removeRowsToolStripMenuItem = new ToolStripMenuItem();

		#region -->> Event Handlers <<--

		/// <summary>
		/// With a selection, puts the space-delimited row text on the clipboard unless that text is
		/// empty; with no selection, clears the clipboard; clipboard errors are ignored.
		/// </summary>
		private void RowToolStripMenuItemClick(object sender, EventArgs e)
		{
			try
			{
				if (SelectedIndices.Count > 0)
				{
					var dataToCopy = string.Empty;
					dataToCopy = GetDataForClipboard(SPACE_DELIMITER);

					if (dataToCopy.Length > 0)
					{
						Clipboard.SetText(dataToCopy);
					}
				}
				else
				{
					Clipboard.Clear();
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Builds one line per selected row in selection order from the non-empty cell texts; any
		/// exception during building returns an empty string.
		/// </summary>
		private string GetDataForClipboard(string delimiter)
		{
			string dataToCopy;
			try
			{
				var builder = new System.Text.StringBuilder();
				foreach (int index in SelectedIndices)
				{
					ListViewItem row = _items[index];
					foreach (ListViewItem.ListViewSubItem cell in row.SubItems)
					{
						// Empty cells are skipped, so columns do not stay aligned across rows.
						if (cell != null && cell.Text.Length > 0)
						{
							builder.Append(cell.Text + delimiter);
						}
					}
					builder.Append(Environment.NewLine);
				}
				// Removes the last two characters before the final one; with a trailing newline of
				// two characters this cuts the trailing delimiter and the first newline character.
				builder.Remove(builder.Length - 3, 2);

				dataToCopy = builder.ToString();
			}
			catch (Exception) { dataToCopy = string.Empty; }

			return dataToCopy;
		}

		/// <summary>
		/// Copies the text of the last clicked cell, clears the clipboard if that text is empty,
		/// and does nothing if no cell was clicked.
		/// </summary>
		private void CellToolStripMenuItemClick(object sender, EventArgs e)
		{
			try
			{
				if (_selectedSubItem != null)
				{
					if (_selectedSubItem.Text.Length > 0)
					{
						Clipboard.SetText(_selectedSubItem.Text);
					}
					else
					{
						Clipboard.Clear();
					}
				}
			}
			catch (Exception) { }
		}

		private void RemoveRowsToolStripMenuItemClick(object sender, EventArgs e)
		{
			// Removes from the highest index down so earlier removals do not shift indices still
			// to be read.
			RemoveRange((from int i in SelectedIndices.OfType<int>().AsEnumerable().OrderByDescending(i => i) select _items[i]).ToArray());
			
			SelectedItems.Clear();

			// Drawing is suspended while every row is renumbered, so the view repaints only once
			// at EndUpdate.
			BeginUpdate();
			// Renumbers the first column from 1 after removal; this overwrites any other text in
			// that column.
			for (int i = 0; i < Items.Count; i++)
			{
				Items[i].Text = (i + 1).ToString();
			}

			EndUpdate();
		}

		#endregion

		#endregion

		#endregion -->> Package specific members <<--
	}
}
