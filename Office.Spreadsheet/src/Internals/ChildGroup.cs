/*
 * Models one outline group over a contiguous run of rows or columns from First to Last, nested
 * under a root group or another child group. The constructor marks each dimension in the span as
 * belonging to the group and listens to the boundary dimensions so that offset and size changes
 * are passed on. Ungrouping, deleting a boundary dimension and moving under a new parent all work
 * the same way. The group first calls Die, which detaches it and hands its dimensions back to the
 * parent. New groups for what remains are then built through the root's factory and added to the
 * same parent.
 */
namespace Office.Spreadsheet.Internals
{
	using System.Collections.Generic;
	using System.ComponentModel;

	public abstract class ChildGroup : Group
	{
		#region Fields
		private bool _isExpanded;
		private readonly Group _parent;
		private readonly Dimension _first;
		private readonly Dimension _last;
		#endregion

		#region Method
		protected abstract void NotifyTotalChanged();

		internal abstract IEnumerable<Dimension> GetDimensions(bool includeNext);
		protected abstract Dimension GetDimension(int i);

		internal ChildGroup(Group parent, Dimension first, Dimension last)
		{
			this._first = first;
			this._last = last;

			foreach (var dim in GetDimensions(false))
				dim.Group = this;

			this._parent = parent;

			this.First.PropertyChanged += new PropertyChangedEventHandler(First_PropertyChanged);
			this.Last.PropertyChanged += new PropertyChangedEventHandler(Last_PropertyChanged);
		}
		#endregion

		/// <summary>
		/// The ends are inclusive. For a group over 5..8, a range 2..4 misses it, 2..5 touches it
		/// and 9..12 misses it.
		/// </summary>
		internal override bool Intersects(Dimension first, Dimension next)
		{
			if (next.Index < this.First.Index)
				return false;
			if (first.Index > this.Last.Index)
				return false;
			return true;
		}

		internal override void Ungroup(Dimension first, Dimension next)
		{
			if (this.Children.Count == 0)
			{
				UngroupNoChild(first, next);
				return;
			}
		}

		/// <summary>
		/// Walks up through child-group parents. It stops with false at the first parent that is
		/// not a child group, unless that parent is the ancestor.
		/// </summary>
		public override bool IsDescendantOf(Group ancestor)
		{
			if (this.Parent == ancestor)
				return true;
			var parentAsSct = this.Parent as ChildGroup;
			if (parentAsSct == null)
				return false;
			return parentAsSct.IsDescendantOf(ancestor);
		}

		/// <summary>
		/// Widens the caller's bounds to cover this group. Bounds 6..7 and a group over 5..8 give
		/// 5..8.
		/// </summary>
		internal void ExpandBounds(ref Dimension first, ref Dimension next)
		{
			if (this.First.Index < first.Index)
				first = this.First;
			if (this.Last.Index > next.Index)
				next = this.Last;
		}

		internal override Worksheet Worksheet { get { return this.Parent.Worksheet; } }

		/// <summary>
		/// A range covering the whole group removes it. Otherwise each uncovered end is rebuilt as
		/// its own group with the same expanded state. A group over 2..9 ungrouped with 4..6 yields
		/// 2..4 and 6..9.
		/// </summary>
		protected override void UngroupNoChild(Dimension first, Dimension last)
		{
			if (first.Index <= this.First.Index && last.Index >= this.Last.Index)
			{
				Die();
				return;
			}

			var tempParent = this.Parent;
			// Die runs before the parts are created because it reassigns the dimensions to the
			// parent group. Run afterwards, it would overwrite the group that the new parts'
			// constructors just set on their dimensions.
			Die();
			ChildGroup part1 = null;
			if (this.First.Index < first.Index)
				part1 = CreateGroup(this.Parent, this.First, first, this.IsExpanded);

			ChildGroup part2 = null;
			if (last.Index < this.Last.Index)
				part2 = CreateGroup(this.Parent, last, this.Last, this.IsExpanded);

			if (part1 != null)
				tempParent.AddChild(part1);
			if (part2 != null)
				tempParent.AddChild(part2);
		}

		private ChildGroup CreateGroup(Group parent, Dimension first, Dimension next, bool isExpanded)
		{
			ChildGroup result = CreateGroup(parent, first, next);
			result.IsExpanded = isExpanded;
			return result;
		}

		/// <summary>
		/// The root decides whether a row group or a column group is built.
		/// </summary>
		public sealed override ChildGroup CreateGroup(Group parent, Dimension first, Dimension next)
		{
			return this.Root.CreateGroup(parent, first, next);
		}

		/// <summary>
		/// The root reports 0, so top-level groups have depth 1.
		/// </summary>
		public override int Depth { get { return this.Parent.Depth + 1; } }

		internal override Group Root { get { return this.Parent.Root; } }

		#region Event handling
		/// <summary>
		/// A change in the last dimension's position or size changes the group's total extent.
		/// </summary>
		private void Last_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Offset":
				case "ActualWidth":
				case "ActualHeight":
					NotifyTotalChanged();
					break;
			}
		}

		private void First_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Offset")
				NotifyPropertyChanged("FirstOffset");
		}
		#endregion

		internal override bool Contains(Dimension dimension)
		{
			return (dimension.Index >= this.First.Index && dimension.Index <= this.Last.Index);
		}

		public double FirstOffset { get { return this.First.Offset; } }

		/// <summary>
		/// False when the parent is a child group that ends on the same Last dimension. Groups
		/// directly under the root are always meaningful.
		/// </summary>
		public bool IsMeaningful
		{
			get
			{
				var parent = this.Parent as ChildGroup;
				if (parent == null)
					return true;
				return parent.Last != this.Last;
			}
		}

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				// Setting the current value does nothing. Otherwise every dimension in the span
				// reapplies its visibility before the change is announced.
				if (_isExpanded == value)
					return;
				_isExpanded = value;
				foreach (var element in GetDimensions(false))
					element.ApplyGroupVisibility();
				var x = this.Last.Offset;
				NotifyPropertyChanged("IsExpanded");
				NotifyTotalChanged();
			}
		}

		/// <summary>
		/// True only when this group and every child-group ancestor are expanded.
		/// </summary>
		internal bool IsVisibleAndExpanded
		{
			get
			{
				if (!IsExpanded)
					return false;
				var parent = this.Parent as ChildGroup;
				if (parent == null)
					return true;
				return parent.IsVisibleAndExpanded;
			}
		}

		/// <summary>
		/// Unsubscribes from the boundary dimensions and gives every dimension from
		/// GetDimensions(true) to the parent group, or to null when the parent is the root. It then
		/// removes the group from its parent.
		/// </summary>
		internal void Die()
		{
			this.First.PropertyChanged -= new PropertyChangedEventHandler(First_PropertyChanged);
			this.Last.PropertyChanged -= new PropertyChangedEventHandler(Last_PropertyChanged);

			var parentSct = this.Parent as ChildGroup;
			foreach (var element in GetDimensions(true))
				element.Group = parentSct;
			this.Parent.RemoveChild(this);
		}

		internal override Group Parent
		{
			get { return this._parent; }
		}

		public Dimension First
		{
			get { return _first; }
		}

		public Dimension Last
		{
			get { return _last; }
		}

		/// <summary>
		/// Builds a RowGroup when T is Row and a ColumnGroup in every other case.
		/// </summary>
		internal static ChildGroup Create<T>(Group parent, T first, T next)
		{
			if (typeof(T) == typeof(Row))
				return new RowGroup(parent, (Row)(object)first, (Row)(object)next);
			return new ColumnGroup(parent, (Column)(object) first, (Column)(object)next);
		}

		/// <summary>
		/// Deleting the first dimension moves the start to index + 1, and deleting the last moves
		/// the end to index - 1. The group is then rebuilt under its parent. A group over 3..7
		/// losing 7 becomes 3..6.
		/// </summary>
		internal void OnDimensionDeleted(Dimension dimension)
		{
			// Calculate new bounds
			Dimension newFirst = null;
			if (this.First == dimension)
				newFirst = GetDimension(this.First.Index + 1);
			Dimension newLast = null;
			if (this.Last == dimension)
				newLast = GetDimension(dimension.Index - 1);

			if (newFirst != null || newLast != null)
			{
				if (newFirst == null)
					newFirst = this.First;
				if (newLast == null)
					newLast = this.Last;
				var tempParent = this.Parent;
				// Update group;
				Die();
				// When the new bounds meet on one dimension, no replacement group is made. For
				// example, a group over 3..4 loses 4.
				if (newFirst != newLast)
					tempParent.AddChild(CreateGroup(tempParent, newFirst, newLast, this.IsExpanded));
				// The parent may end on the same deleted dimension, so it is adjusted next.
				if (tempParent is ChildGroup)
					((ChildGroup)tempParent).OnDimensionDeleted(dimension);
			}
		}

		/// <summary>
		/// Clips this group to the new parent's span and copies it there with its expanded state,
		/// then does the same for each child. A group over 2..9 moved under 4..12 becomes 4..9.
		/// </summary>
		internal void TransferTo(ChildGroup newParentGroup)
		{
			var first = this.First; var last = this.Last;
			if (first.Index < newParentGroup.First.Index)
				first = newParentGroup.First;
			if (last.Index > newParentGroup.Last.Index)
				last = newParentGroup.Last;

			var newMe = newParentGroup.CreateGroup(newParentGroup, first, last);
			newMe.IsExpanded = this.IsExpanded;
			newParentGroup.AddChild(newMe);
			foreach (ChildGroup child in this.Children)
				child.TransferTo(newMe);
		}
	}
}
