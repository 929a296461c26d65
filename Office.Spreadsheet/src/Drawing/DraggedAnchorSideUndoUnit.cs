/*
 * Undo unit that records how far each side of an anchor was dragged. Do drags each side that has a
 * nonzero amount by the negated amount, and Merge folds a later unit for the same anchor into this
 * one.
 */
using System;
using System.Windows.Controls;
using Office.Core.Serialization;

namespace Office.Spreadsheet.Drawing
{
internal class DraggedAnchorSideUndoUnit : AnchorFakeCompositeUndoUnit
{
	double leftAmount;
	double rightAmount;
	double topAmount;
	double bottomAmount;

	public DraggedAnchorSideUndoUnit(Anchor anchor, double amount, Dock side)
		: base(anchor)
	{
		switch (side)
		{
		case Dock.Bottom:	bottomAmount	= amount;	break;
		case Dock.Left:		leftAmount		= amount;	break;
		case Dock.Right:	rightAmount		= amount;	break;
		case Dock.Top:		topAmount		= amount;	break;
		default: throw new NotSupportedException();
		}
	}

	public override void Do()
	{
		if(leftAmount!=0)
			Anchor.DragSide(-leftAmount, Dock.Left);
		if(rightAmount!=0)
			Anchor.DragSide(-rightAmount, Dock.Right);
		if(topAmount!=0)
			Anchor.DragSide(-topAmount, Dock.Top);
		if(bottomAmount!=0)
			Anchor.DragSide(-bottomAmount, Dock.Bottom);
	}

	public override bool Merge(Office.Core.IUndoUnit unit)
	{
		DraggedAnchorSideUndoUnit dasu = unit as DraggedAnchorSideUndoUnit;
		if (dasu!=null 
			&& dasu.Anchor == this.Anchor 
			)
		{
			// Amounts add per side, so left drags of 5 and then 3 merge into 8, and Do then drags
			// the left side by -8.
			leftAmount	+= dasu.leftAmount;
			rightAmount	+= dasu.rightAmount;
			topAmount	+= dasu.topAmount;
			bottomAmount+= dasu.bottomAmount;
			return true;
		}
		return false;
	}
}
}
