/*
 * Undoes a table's addition: Do removes the stored table from the stored worksheet.
 */
namespace Office.Spreadsheet
{
  internal class TableAddedUndoUnit : TableUndoUnit
  {
    public TableAddedUndoUnit(Worksheet worksheet, Table table)
      : base(worksheet, table) { }

    public override void Do()
    {
      this.worksheet.RemoveTable(this.table);
    }
  }
}
