/*
 * Undoes the adding of a drawing anchor: running the unit removes that anchor from the worksheet's
 * anchor collection.
 */
namespace Office.Spreadsheet
{
    using Office.Spreadsheet.Drawing;

    internal class AddedAnchorUndoUnit : AnchorUndoUnit
    {
        public AddedAnchorUndoUnit(Worksheet worksheet, Anchor anchor)
            : base(worksheet, anchor)
        {
        }

        public override void Do()
        {
            Worksheet.Anchors.Remove(this.Anchor);
        }
    }
}
