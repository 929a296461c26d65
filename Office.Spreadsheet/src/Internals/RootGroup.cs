/*
 * Acts as the top of an outline tree for a worksheet. It contains and intersects every dimension,
 * has depth 0 and no parent. Ungrouping is passed to each intersecting child and never applied to
 * the root itself, and subclasses choose which child group type to create.
 */
namespace Office.Spreadsheet.Internals
{
	using System.Collections.Generic;

	internal abstract class RootGroup : Group
	{
		private readonly Worksheet _worksheet;

		protected RootGroup(Worksheet worksheet)
		{
			this._worksheet = worksheet;
		}

		internal override bool Contains(Dimension dimension)
		{
			return true;
		}

		internal override bool Intersects(Dimension first, Dimension next)
		{
			return true;
		}

		internal override void Ungroup(Dimension first, Dimension next)
		{
			// The loop runs over a copy because a child's Ungroup removes children from this group
			// and adds new ones.
			var childrenCopy = new List<Group>(this.Children);
			foreach (var child in childrenCopy)
				if (child.Intersects(first, next))
					child.Ungroup(first, next);
		}

		public override bool IsDescendantOf(Group ancestor)
		{
			return false;
		}

		public override int Depth { get { return 0; } }

		internal override Group Root { get { return this; } }

		internal override Group Parent { get { return null; } }

		protected override void UngroupNoChild(Dimension first, Dimension next)
		{
			// do not ungroup as an area but only children.
		}

		internal override Worksheet Worksheet { get { return _worksheet; } }
	}

	/// <summary>
	/// Root of the column outline tree; the groups it creates are ColumnGroup instances.
	/// </summary>
	internal class ColumnRootGroup : RootGroup
	{
		public ColumnRootGroup(Worksheet worksheet)
			:
			base (worksheet)
		{ }

		public override ChildGroup CreateGroup(Group parent, Dimension first, Dimension next)
		{
			return new ColumnGroup(parent, (Column)first, (Column)next);
		}
	}
}
