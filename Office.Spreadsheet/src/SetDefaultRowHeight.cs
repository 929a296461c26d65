/*
 * Undo unit that, when run, sets the worksheet's default row height to the value given at
 * construction.
 */
namespace Office.Spreadsheet
{
    internal class SetDefaultRowHeight : WorksheetLevelUndoUnit
    {
        public SetDefaultRowHeight(Worksheet ws, double value) : base(ws)
        {
            this.value = value;
        }

        readonly double value;
        public override void Do()
        {
            Worksheet.DefaultRowHeight = value;
        }
    }
}
