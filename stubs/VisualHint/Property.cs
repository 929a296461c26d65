// Stand-in, written for this project, for SmartPropertyGrid's Property: one row of the grid, a
// value read from a member of an object, or a category (RootCategory, SubCategory) holding rows.
using System.Collections.Generic;

namespace VisualHint.SmartPropertyGrid
{
	public class Property
	{
		private string _displayName;
		private string _comment;

		internal Property(PropertyGrid grid, int id, string displayName)
		{
			Grid = grid;
			Id = id;
			_displayName = displayName;
			Visible = true;
			Enabled = true;
		}

		internal PropertyGrid Grid { get; private set; }

		internal int Id { get; private set; }

		/// <summary>
		/// The row above this one; the grid's hidden root for a root category.
		/// </summary>
		internal Property ParentProperty { get; set; }

		internal List<Property> ChildProperties { get; } = new List<Property>();

		/// <summary>
		/// Set by SetManuallyDisabled: the row shows a check box that enables or disables it.
		/// </summary>
		internal bool ManuallyDisabled { get; set; }

		/// <summary>
		/// Whether the rows below this one are shown; set by ExpandAllProperties.
		/// </summary>
		internal bool Expanded { get; set; } = true;

		public string DisplayName
		{
			get { return _displayName; }
			set
			{
				_displayName = value;
				Grid.UpdateRow(this);
			}
		}

		/// <summary>
		/// Null for categories.
		/// </summary>
		public PropertyValue Value { get; internal set; }

		public object Tag { get; set; }

		/// <summary>
		/// Shown below the rows while this row is selected.
		/// </summary>
		public string Comment
		{
			get { return _comment; }
			set
			{
				_comment = value;
				Grid.UpdateRow(this);
			}
		}

		/// <summary>
		/// Changed through PropertyGrid.ShowProperty. A row is shown when it and all rows above it
		/// are visible.
		/// </summary>
		public bool Visible { get; internal set; }

		public bool Selected { get; internal set; }

		/// <summary>
		/// Changed through PropertyGrid.EnableProperty or the row's check box.
		/// </summary>
		public bool Enabled { get; internal set; }
	}
}
