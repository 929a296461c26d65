// Stand-in, written for this project, for SmartPropertyGrid's PropertyGrid: a control that shows
// categories and their values as rows of a Windows Forms ListView (label and value columns), with
// a tool strip above and the selected row's comment below. Rows with a manual check box enable or
// disable themselves and the rows below them.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VisualHint.SmartPropertyGrid
{
	public class PropertyGrid : UserControl
	{
		public enum ReadOnlyVisuals
		{
			/// <summary>
			/// Read-only values are drawn in ReadOnlyForeColor.
			/// </summary>
			Color,
			/// <summary>
			/// The same as Color.
			/// </summary>
			Colored
		}

		public enum ImageSources
		{
			None,
			/// <summary>
			/// The image comes from the grid's ImageList.
			/// </summary>
			Embedded
		}

		private readonly Property _root;
		private readonly ListView _list;
		private readonly Label _comment;
		private readonly ToolStrip _toolbar;
		private readonly Font _categoryFont;
		private Property _selected;
		private int _updateCount;
		private bool _rebuildPending;
		// Set while the grid itself changes the list, so the list's events are not taken as the
		// user's.
		private bool _syncing;
		private Color _gridColor = SystemColors.Control;
		private Color _readOnlyForeColor = SystemColors.GrayText;
		private double _labelColumnWidthRatio = 0.4;

		public event EventHandler<PropertySelectedEventArgs> PropertySelected;
		public event EventHandler<PropertyEnabledEventArgs> PropertyEnabled;

		public PropertyGrid()
		{
			_root = new Property(this, 0, string.Empty);

			_list = new ListView
			{
				Dock = DockStyle.Fill,
				View = View.Details,
				FullRowSelect = true,
				MultiSelect = false,
				HideSelection = false,
				HeaderStyle = ColumnHeaderStyle.None,
				BorderStyle = BorderStyle.None
			};
			_list.Columns.Add(string.Empty, 150);
			_list.Columns.Add(string.Empty, 200);
			_list.SelectedIndexChanged += OnListSelectedIndexChanged;
			_list.ItemChecked += OnListItemChecked;
			_list.Resize += (sender, e) => FitColumns();
			_categoryFont = new Font(_list.Font, FontStyle.Bold);

			_comment = new Label { Dock = DockStyle.Bottom, Height = 40, AutoEllipsis = true };
			_toolbar = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };

			// Docking lays out the last added control first, so the list fills what the tool strip
			// and the comment leave.
			Controls.Add(_list);
			Controls.Add(_comment);
			Controls.Add(_toolbar);

			SelectedBackColor = SystemColors.Highlight;
			SelectedNotFocusedBackColor = SystemColors.Control;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_categoryFont.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Appearance

		public ToolStrip Toolbar
		{
			get { return _toolbar; }
		}

		public bool ToolbarVisibility
		{
			get { return _toolbar.Visible; }
			set { _toolbar.Visible = value; }
		}

		public bool CommentsVisibility
		{
			get { return _comment.Visible; }
			set { _comment.Visible = value; }
		}

		/// <summary>
		/// Rows are always made when they are added, so this is only kept.
		/// </summary>
		public bool LazyLoading { get; set; }

		public ImageList ImageList
		{
			get { return _list.SmallImageList; }
			set
			{
				_list.SmallImageList = value;
				RebuildRows();
			}
		}

		/// <summary>
		/// Background of the category rows.
		/// </summary>
		public Color GridColor
		{
			get { return _gridColor; }
			set
			{
				_gridColor = value;
				RebuildRows();
			}
		}

		public Color ReadOnlyForeColor
		{
			get { return _readOnlyForeColor; }
			set
			{
				_readOnlyForeColor = value;
				RebuildRows();
			}
		}

		public ReadOnlyVisuals ReadOnlyVisual { get; set; }

		/// <summary>
		/// The list draws the selection in the system colours; these are kept for callers.
		/// </summary>
		public Color SelectedBackColor { get; set; }

		public Color SelectedNotFocusedBackColor { get; set; }

		#endregion

		#region Building the tree

		public PropertyEnumerator FirstProperty
		{
			get
			{
				var first = _root.ChildProperties.Count > 0 ? _root.ChildProperties[0] : null;
				return new PropertyEnumerator(PropertyEnumerator.Walk.Deep, _root, first, _root);
			}
		}

		/// <summary>
		/// The selected row; its Property is null when no row is selected.
		/// </summary>
		public PropertyEnumerator SelectedPropertyEnumerator
		{
			get { return LevelOf(_selected); }
		}

		/// <summary>
		/// Walks the shown root rows, from the first.
		/// </summary>
		public PropertyEnumerator FirstDisplayedProperty
		{
			get
			{
				Property first = null;
				foreach (var row in _root.ChildProperties)
				{
					if (row.Visible)
					{
						first = row;
						break;
					}
				}
				return new PropertyEnumerator(PropertyEnumerator.Walk.VisibleSibling, _root, first, _root);
			}
		}

		/// <summary>
		/// The share of the width the label column takes, 0.4 at first.
		/// </summary>
		public double LabelColumnWidthRatio
		{
			get { return _labelColumnWidthRatio; }
			set
			{
				_labelColumnWidthRatio = value;
				FitColumns();
			}
		}

		/// <summary>
		/// Shows or hides the rows below every row.
		/// </summary>
		public void ExpandAllProperties(bool expand)
		{
			SetExpanded(_root, expand);
			RebuildRows();
		}

		private static void SetExpanded(Property parent, bool expand)
		{
			foreach (var row in parent.ChildProperties)
			{
				row.Expanded = expand;
				SetExpanded(row, expand);
			}
		}

		/// <summary>
		/// Appends a category below the given row.
		/// </summary>
		public PropertyEnumerator AppendSubCategory(PropertyEnumerator parentEnum, int id, string name)
		{
			var parent = RowOf(parentEnum);
			return Add(parent, parent.ChildProperties.Count, new SubCategory(this, id, name));
		}

		public PropertyEnumerator AppendRootCategory(int id, string name)
		{
			return Add(_root, _root.ChildProperties.Count, new RootCategory(this, id, name));
		}

		/// <summary>
		/// Appends a row below the given row; its value is the member memberName of container.
		/// </summary>
		public PropertyEnumerator AppendProperty(PropertyEnumerator parentEnum, int id, string label, object container, string memberName, string comment)
		{
			var parent = RowOf(parentEnum);
			return Add(parent, parent.ChildProperties.Count, NewValueRow(id, label, container, memberName, comment));
		}

		/// <summary>
		/// Inserts a row just before the given row, on its level.
		/// </summary>
		public PropertyEnumerator InsertProperty(PropertyEnumerator beforeEnum, int id, string label, object container, string memberName, string comment)
		{
			var before = RowOf(beforeEnum);
			var parent = before.ParentProperty;
			return Add(parent, parent.ChildProperties.IndexOf(before), NewValueRow(id, label, container, memberName, comment));
		}

		/// <summary>
		/// Inserts a category just before the given row, on its level.
		/// </summary>
		public PropertyEnumerator InsertSubCategory(PropertyEnumerator beforeEnum, int id, string name)
		{
			var before = RowOf(beforeEnum);
			var parent = before.ParentProperty;
			return Add(parent, parent.ChildProperties.IndexOf(before), new SubCategory(this, id, name));
		}

		/// <summary>
		/// Removes the row and every row below it.
		/// </summary>
		public void DeleteProperty(PropertyEnumerator propEnum)
		{
			var row = RowOf(propEnum);
			if (Contains(row, _selected))
			{
				_selected.Selected = false;
				_selected = null;
			}
			row.ParentProperty.ChildProperties.Remove(row);
			RebuildRows();
		}

		public void Clear()
		{
			_root.ChildProperties.Clear();
			_selected = null;
			RebuildRows();
		}

		/// <summary>
		/// Hiding a row hides the rows below it too, and drops the selection inside them.
		/// </summary>
		public void ShowProperty(PropertyEnumerator propEnum, bool show)
		{
			var row = RowOf(propEnum);
			row.Visible = show;
			if (!show && Contains(row, _selected))
			{
				_selected.Selected = false;
				_selected = null;
			}
			RebuildRows();
		}

		/// <summary>
		/// With manuallyDisabled set, the row gets a check box that shows and changes Enabled.
		/// </summary>
		public void SetManuallyDisabled(PropertyEnumerator propEnum, bool manuallyDisabled)
		{
			RowOf(propEnum).ManuallyDisabled = manuallyDisabled;
			RebuildRows();
		}

		public void EnableProperty(PropertyEnumerator propEnum, bool enable)
		{
			var row = RowOf(propEnum);
			row.Enabled = enable;
			UpdateRow(row);
		}

		/// <summary>
		/// Changes made between BeginUpdate and EndUpdate are shown once, at the last EndUpdate.
		/// </summary>
		public void BeginUpdate()
		{
			_updateCount++;
		}

		public void EndUpdate()
		{
			if (_updateCount > 0 && --_updateCount == 0 && _rebuildPending)
			{
				RebuildRows();
			}
		}

		#endregion

		#region Selection

		public void SelectProperty(PropertyEnumerator propEnum)
		{
			Select(RowOf(propEnum));
		}

		public void SelectAndFocusProperty(PropertyEnumerator propEnum, bool focusValue)
		{
			var row = RowOf(propEnum);
			Select(row);
			var item = ItemOf(row);
			if (item != null)
			{
				item.EnsureVisible();
				_list.Focus();
			}
		}

		private void Select(Property row)
		{
			if (row == _selected)
			{
				return;
			}
			if (_selected != null)
			{
				_selected.Selected = false;
			}
			_selected = row;
			row.Selected = true;

			_syncing = true;
			try
			{
				var item = ItemOf(row);
				if (item != null)
				{
					item.Selected = true;
				}
				else
				{
					_list.SelectedItems.Clear();
				}
			}
			finally
			{
				_syncing = false;
			}
			_comment.Text = row.Comment;

			var handler = PropertySelected;
			if (handler != null)
			{
				handler(this, new PropertySelectedEventArgs(LevelOf(row)));
			}
		}

		private void OnListSelectedIndexChanged(object sender, EventArgs e)
		{
			if (_syncing || _list.SelectedItems.Count == 0)
			{
				return;
			}
			Select((Property)_list.SelectedItems[0].Tag);
		}

		/// <summary>
		/// A user's click on a row's check box enables or disables it and the rows with check boxes
		/// below it, raising PropertyEnabled for each row that changed.
		/// </summary>
		private void OnListItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (_syncing)
			{
				return;
			}
			var row = (Property)e.Item.Tag;
			if (!row.ManuallyDisabled)
			{
				// Rows without a check box of their own keep showing their state.
				_syncing = true;
				e.Item.Checked = row.Enabled;
				_syncing = false;
				return;
			}
			SetEnabled(row, e.Item.Checked);
		}

		private void SetEnabled(Property row, bool enabled)
		{
			if (row.ManuallyDisabled && row.Enabled != enabled)
			{
				row.Enabled = enabled;
				UpdateRow(row);
				var handler = PropertyEnabled;
				if (handler != null)
				{
					handler(this, new PropertyEnabledEventArgs(LevelOf(row)));
				}
			}
			foreach (var child in row.ChildProperties.ToArray())
			{
				SetEnabled(child, enabled);
			}
		}

		#endregion

		#region Rows

		/// <summary>
		/// Also refreshes the shown values, which are read from their objects again.
		/// </summary>
		public new void Invalidate(bool invalidateChildren)
		{
			foreach (ListViewItem item in _list.Items)
			{
				FillItem(item, (Property)item.Tag);
			}
			base.Invalidate(invalidateChildren);
		}

		internal void UpdateRow(Property row)
		{
			var item = ItemOf(row);
			if (item != null)
			{
				FillItem(item, row);
			}
			if (row == _selected)
			{
				_comment.Text = row.Comment;
			}
		}

		private void RebuildRows()
		{
			if (_updateCount > 0)
			{
				_rebuildPending = true;
				return;
			}
			_rebuildPending = false;

			_syncing = true;
			try
			{
				_list.BeginUpdate();
				_list.Items.Clear();
				_list.CheckBoxes = HasCheckBoxes(_root);
				AddItems(_root, 0);
				_list.EndUpdate();
			}
			finally
			{
				_syncing = false;
			}
		}

		private void AddItems(Property parent, int depth)
		{
			foreach (var row in parent.ChildProperties)
			{
				if (!row.Visible)
				{
					continue;
				}
				var item = new ListViewItem { Tag = row, IndentCount = depth, UseItemStyleForSubItems = false };
				item.SubItems.Add(string.Empty);
				FillItem(item, row);
				_list.Items.Add(item);
				if (row.Selected)
				{
					item.Selected = true;
				}
				if (row.Expanded)
				{
					AddItems(row, depth + 1);
				}
			}
		}

		private void FillItem(ListViewItem item, Property row)
		{
			bool wasSyncing = _syncing;
			_syncing = true;
			try
			{
				item.Text = row.DisplayName;
				item.Checked = row.Enabled;
				var foreColor = row.Enabled ? _list.ForeColor : SystemColors.GrayText;
				var value = item.SubItems[1];
				if (row.Value == null)
				{
					item.Font = _categoryFont;
					item.BackColor = _gridColor;
					value.BackColor = _gridColor;
					value.Text = string.Empty;
					item.ForeColor = foreColor;
					return;
				}
				item.ForeColor = foreColor;
				value.Text = row.Value.DisplayString;
				if (row.Enabled && row.Value.ReadOnly)
				{
					foreColor = row.Value.ReadOnlyForeColor.IsEmpty ? _readOnlyForeColor : row.Value.ReadOnlyForeColor;
				}
				value.ForeColor = foreColor;
				item.ImageIndex = row.Value.ImageSource == ImageSources.Embedded ? row.Value.ImageIndex : -1;
			}
			finally
			{
				_syncing = wasSyncing;
			}
		}

		private void FitColumns()
		{
			int width = _list.ClientSize.Width;
			if (width > 0)
			{
				_list.Columns[0].Width = (int)(width * _labelColumnWidthRatio);
				_list.Columns[1].Width = width - _list.Columns[0].Width;
			}
		}

		private ListViewItem ItemOf(Property row)
		{
			foreach (ListViewItem item in _list.Items)
			{
				if (item.Tag == row)
				{
					return item;
				}
			}
			return null;
		}

		private static bool HasCheckBoxes(Property parent)
		{
			foreach (var row in parent.ChildProperties)
			{
				if (row.ManuallyDisabled || HasCheckBoxes(row))
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Helpers

		private PropertyEnumerator Add(Property parent, int index, Property row)
		{
			row.ParentProperty = parent;
			parent.ChildProperties.Insert(index, row);
			RebuildRows();
			return LevelOf(row);
		}

		private Property NewValueRow(int id, string label, object container, string memberName, string comment)
		{
			var row = new Property(this, id, label);
			row.Value = new PropertyValue(row, container, memberName);
			row.Comment = comment;
			return row;
		}

		/// <summary>
		/// An enumerator on the row's level, standing on the row.
		/// </summary>
		private PropertyEnumerator LevelOf(Property row)
		{
			var scope = row == null ? _root : row.ParentProperty;
			return new PropertyEnumerator(PropertyEnumerator.Walk.Sibling, scope, row, _root);
		}

		private static Property RowOf(PropertyEnumerator propEnum)
		{
			if (propEnum == null || propEnum.Current == null)
			{
				throw new ArgumentException("The enumerator stands on no row.", "propEnum");
			}
			return propEnum.Current;
		}

		private static bool Contains(Property row, Property candidate)
		{
			for (var p = candidate; p != null; p = p.ParentProperty)
			{
				if (p == row)
				{
					return true;
				}
			}
			return false;
		}

		#endregion
	}
}
