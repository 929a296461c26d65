/*
 * A composite undo unit tied to one range and cell property, labelled with the property name,
 * which notifies the worksheet selection after running its steps.
 */
using Office.Core;

namespace Office.Spreadsheet
{
	internal class RangeUndoUnit : CompositeUndoUnit
	{
		private readonly Range _range;
		private readonly CellProperty _property;

		public RangeUndoUnit(Range range, CellProperty property)
			: base(property.ToString())
		{
			_range = range;
			_property = property;
		}

		internal override ICompositeUndoUnit GetEmptyClone()
		{
			return new RangeUndoUnit(_range, _property);
		}

		protected override void DoSelf()
		{
			// The base step runs first, so the selection's change notification fires only after
			// the property values have changed.
			base.DoSelf();

			_range.Worksheet.Selection.
				NotifyPropertyChanged(_property);
		}
	}
}
