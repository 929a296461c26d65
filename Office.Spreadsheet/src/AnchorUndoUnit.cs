/*
 * Base for worksheet undo units tied to one drawing anchor, kept read-only for subclasses.
 */
using Office.Spreadsheet.Drawing;

namespace Office.Spreadsheet
{
	abstract class AnchorUndoUnit : WorksheetLevelUndoUnit
	{
		protected AnchorUndoUnit(Worksheet worksheet, Anchor anchor)
			: base(worksheet)
		{
			Anchor = anchor;
		}

		protected readonly Anchor Anchor;
	}
}
