using System;
using System.Collections.Generic;
using Office.Spreadsheet.Internals;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Builds outline groups from the outline levels of consecutive rows or columns, as a file
	/// stores them. A run of dimensions at level n or deeper becomes a group at depth n; a
	/// collapsed flag on the dimension after a run collapses the group that ends there.
	/// </summary>
	internal class GroupBuilderStack
	{
		/// <summary>
		/// A group still open, or a closed one waiting for its parent to be made.
		/// </summary>
		private class GroupSpec
		{
			public Dimension First;
			public Dimension Last;
			public bool IsExpanded = true;
			public readonly List<GroupSpec> Children = new List<GroupSpec>();
		}

		private readonly Group _root;
		private readonly Func<Group, Dimension, Dimension, ChildGroup> _create;
		private readonly List<GroupSpec> _open = new List<GroupSpec>();
		private Dimension _previous;

		public GroupBuilderStack(Group root, Func<Group, Dimension, Dimension, ChildGroup> create)
		{
			_root = root;
			_create = create;
		}

		public void ApplyOutlineLevel(Dimension dimension, int outlineLevel, bool collapsed)
		{
			// A gap in the indexes ends every open group.
			bool adjacent = _previous != null && dimension.Index == _previous.Index + 1;
			int keep = adjacent ? outlineLevel : 0;
			GroupSpec closed = closeTo(keep);
			if (collapsed && closed != null)
				closed.IsExpanded = false;
			while (_open.Count < outlineLevel)
				_open.Add(new GroupSpec { First = dimension });
			foreach (GroupSpec spec in _open)
				spec.Last = dimension;
			_previous = dimension;
		}

		/// <summary>
		/// Ends the groups that are still open.
		/// </summary>
		public void Close()
		{
			closeTo(0);
			_previous = null;
		}

		/// <summary>
		/// Closes the open groups deeper than the given depth and returns the outermost of them.
		/// </summary>
		private GroupSpec closeTo(int depth)
		{
			GroupSpec outermost = null;
			while (_open.Count > depth)
			{
				GroupSpec spec = _open[_open.Count - 1];
				_open.RemoveAt(_open.Count - 1);
				outermost = spec;
				if (_open.Count > 0)
					_open[_open.Count - 1].Children.Add(spec);
				else
					build(_root, spec);
			}
			return outermost;
		}

		private void build(Group parent, GroupSpec spec)
		{
			ChildGroup group = _create(parent, spec.First, spec.Last);
			group.IsExpanded = true;
			parent.AddChild(group);
			foreach (GroupSpec child in spec.Children)
				build(group, child);
			group.IsExpanded = spec.IsExpanded;
		}
	}
}
