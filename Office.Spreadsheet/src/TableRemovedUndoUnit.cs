/*
 * Undoes a table's removal by building a new table on the stored worksheet and copying the removed
 * table's settings onto it.
 */
using System;

namespace Office.Spreadsheet
{
  internal class TableRemovedUndoUnit : TableUndoUnit
  {
    public TableRemovedUndoUnit(Worksheet worksheet, Table table) : base(worksheet, table) { }

    public override void Do()
    {
      Table newTable = this.worksheet.AddTable(this.table.Range, this.table.Style);
      // Only range and style are passed to AddTable, so the other settings are copied onto the new
      // table afterwards.
      newTable.AutoFilter = this.table.AutoFilter;
      newTable.DisplayName = this.table.DisplayName;
      newTable.ShowColumnStripes = this.table.ShowColumnStripes;
      newTable.ShowFirstColumn = this.table.ShowFirstColumn;
      newTable.ShowLastColumn = this.table.ShowLastColumn;
      newTable.ShowRowStripes = this.table.ShowRowStripes;
    }
  }
}
