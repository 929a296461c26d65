namespace Office.Spreadsheet.Drawing
{
	/// <summary>
	/// Records a drag of a whole anchor. Consecutive drags of the same anchor merge into one unit,
	/// with the distances summed.
	/// </summary>
	internal class DraggedAnchorUndoUnit : AnchorFakeCompositeUndoUnit
	{
		private double _x;
		private double _y;

		public DraggedAnchorUndoUnit(Anchor anchor, double x, double y)
			: base(anchor)
		{
			_x = x;
			_y = y;
		}

		/// <summary>
		/// Drags the anchor back by the summed distance.
		/// </summary>
		public override void Do()
		{
			Anchor.Drag(-_x, -_y);
		}

		public override bool Merge(Office.Core.IUndoUnit unit)
		{
			DraggedAnchorUndoUnit other = unit as DraggedAnchorUndoUnit;
			if (other != null && other.Anchor == this.Anchor)
			{
				_x += other._x;
				_y += other._y;
				return true;
			}
			return false;
		}
	}
}
