namespace Office.Spreadsheet.Internals
{
	/// <summary>
	/// Top of the tree of row outline groups.
	/// </summary>
	internal class RowRootGroup : RootGroup
	{
		public RowRootGroup(Worksheet worksheet)
			:
			base (worksheet)
		{ }

		public override ChildGroup CreateGroup(Group parent, Dimension first, Dimension next)
		{
			return new RowGroup(parent, (Row)first, (Row)next);
		}
	}
}
