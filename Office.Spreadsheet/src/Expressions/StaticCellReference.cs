/*
 * Cell reference that holds a fixed row reference and column reference and resolves its cell
 * through the row's worksheet at the anchored indices. ToggleLock steps through the lock states of
 * the pair, and Offset moves both parts.
 */
using System;

namespace Office.Spreadsheet.Expressions
{
  internal class StaticCellReference : CellReference
  {
    readonly RowReference _row;
    readonly ColumnReference _column;
    
    public StaticCellReference(RowReference row, ColumnReference column)
    { 
      _row = row;
      _column = column;
    }

    internal override CellReference ToggleLock()
    {
      // These casts require both parts to be anchored references; any other row or column
      // reference type throws InvalidCastException.
      AnchoredRowReference row = (AnchoredRowReference)Row; AnchoredColumnReference column = (AnchoredColumnReference)Column;

      // Cycle order: both locked, then row only, then column only, then neither, then both again.
      // Four calls therefore return a reference with the starting lock state.
      if (row.IsLocked)
      {
        if (column.IsLocked)
        {
          // row, column -> row
          column = new AnchoredColumnReference(column.Anchor, false);
        }
        else
        {
          // row -> column, row
          row = new AnchoredRowReference(row.Anchor, false);
          column = new AnchoredColumnReference(column.Anchor, true);
        }
      }
      else
      {
        if (column.IsLocked)
        {
          // column -> [nothing]
          column = new AnchoredColumnReference(column.Anchor, false);
        }
        else
        {
          // [nothing/unknown] -> column, row
          column = new AnchoredColumnReference(column.Anchor, true);
          row = new AnchoredRowReference(row.Anchor, true);
        }
      }

      return new StaticCellReference(row, column);
    }

    internal override RowReference Row { get { return _row; } }

    internal override ColumnReference Column { get { return _column; } }

    public override Worksheet Worksheet { get { return Row.Worksheet; } }

    public override Cell Cell
    {
      get
      {
        return Worksheet[Address];
      }
    }

    public CellAddress Address2 { get { return new CellAddress(Row.Anchor.Index, Column.Anchor.Index); } }

    [Obsolete]
    public override CellReference Offset(CellRelativeAddress a)
    {
      ColumnReference column = Column.Offset(a);
      RowReference row = Row.Offset(a);
      // Compares the parts by reference: when both Offset calls return the same objects, this
      // instance is returned instead of a copy.
      if (column == Column && row == Row)
      {
        return this;
      }
      else
      {
        return new StaticCellReference(row, column);
      }
    }
  }
}
